/*
 * Runs the tool selector overlay: it opens the slot list from player input, equips the chosen tool
 * through the tool controller, and closes again. Input subscriptions are added in OnEnable and
 * removed in OnDisable. A digit of zero opens the full selector, while other digits pick a slot
 * directly and only briefly show the list. IsShowing guards Show and Hide so repeated calls do
 * nothing, and each Hide restores the previous input action map before raising the hide event.
 */
using NaughtyAttributes;
using TalviNex.Input;
using static TalviNex.PauseController;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.ToolSelector.Views;
using static TalviNex.Tool;
using static TalviNex.ToolController;
using Opsive.Shared.Events;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.UI.ToolSelector.ViewModels
{
    public class ToolSelectorUIViewModel : UIViewModel
    {
        [field: ShowNonSerializedField]
        public bool IsShowing { get; private set; }

        [SerializeField] ToolController _toolController = default;
        /// <summary>
        /// Passed to the list view on Initialize. When true, Show does not turn on the list's input
        /// once the show completes.
        /// </summary>
        [SerializeField] bool _ignorePriorInput = default;
        [SerializeField, FormerlySerializedAs("_toolSlotListUIView")] ToolSlotListUIView _toolSlotListView = default;
        [SerializeField, Space] UnityEvent _onShowBegin = default;
        [SerializeField, FormerlySerializedAs("_onShow")] UnityEvent _onShowComplete = default;
        [SerializeField] UnityEvent _onHide = default;

        public event UnityAction OnShowBegin { add => _onShowBegin.AddListener(value); remove => _onShowBegin.RemoveListener(value); }
        public event UnityAction OnShowComplete { add => _onShowComplete.AddListener(value); remove => _onShowComplete.RemoveListener(value); }
        public event UnityAction OnHide { add => _onHide.AddListener(value); remove => _onHide.RemoveListener(value); }

        void Awake()
        {
            if (TryGetComponent(out Canvas canvas))
            {
                canvas.enabled = true;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            PauseController.OnInputPause += Hide;
            EventHandler.RegisterEvent("ToolSelectorHUDClose", Hide);
            PlayerInputController.OpenToolSelectorPerformed += PlayerInputController_OpenToolSelectorPerformed;
            PlayerInputController.ToolControllerNavigatePerformed += PlayerInputController_ToolControllerNavigatePerformed;

            // Each enable resets the state to closed and hides the list with both flags true,
            // unlike the manual Hide path, which passes false first.
            IsShowing = false;
            _toolSlotListView.Hide(true, true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            PauseController.OnInputPause -= Hide;
            EventHandler.UnregisterEvent("ToolSelectorHUDClose", Hide);
            PlayerInputController.OpenToolSelectorPerformed -= PlayerInputController_OpenToolSelectorPerformed;
            PlayerInputController.ToolControllerNavigatePerformed -= PlayerInputController_ToolControllerNavigatePerformed;
        }

        protected override void BindViews()
        {
            _toolSlotListView.BindEvents(EquipTool);
        }

        protected override void UnbindViews()
        {
            _toolSlotListView.UnbindEvents(EquipTool);
        }

        void PlayerInputController_OpenToolSelectorPerformed(int digit)
        {
            // Zero opens the selector. Other digits map to zero-based slot indices, so digit 3
            // selects index 2.
            if (digit == 0)
            {
                Show();
            }
            else
            {
                SelectToolImmediately(digit - 1);
            }
        }

        void PlayerInputController_ToolControllerNavigatePerformed(int toolIndex)
        {
            // Refreshes the list from the tool controller, then shows it and at once starts hiding
            // it with the selection indicated, as a short feedback flash.
            _toolSlotListView.Initialize(_toolController, false);
            _toolSlotListView.Show(true, null);
            _toolSlotListView.HideWithIndicateSelection(false);
        }

        void SelectToolImmediately(int toolIndex)
        {
            // List input stays on only while the full selector is open. When it is closed, the
            // pick is applied and flashed without changing IsShowing.
            var isShowing = IsShowing;

            _toolSlotListView.UpdateInput = isShowing;
            _toolSlotListView.SelectToolImmediately(_toolController, toolIndex);

            if (!isShowing)
            {
                _toolSlotListView.Show(true, null);
                _toolSlotListView.HideWithIndicateSelection(false);
            }
        }

        public void Show()
        {
            // Opening twice is ignored, so the begin and complete events fire once per opening.
            if (IsShowing) return;
            IsShowing = true;

            Initialize();
            _onShowBegin?.Invoke();
            // The list's input is enabled only in the completion callback, after _onShowComplete
            // has run, and only if _ignorePriorInput is false.
            _toolSlotListView.Show(false, () =>
            {
                _onShowComplete?.Invoke();
                if (!_ignorePriorInput)
                {
                    _toolSlotListView.UpdateInput = true;
                }
            });
        }

        public void Hide()
        {
            Hide(false);
        }

        /// <summary>
        /// True is used after a tool is equipped. False closes without indicating a selection.
        /// </summary>
        public void Hide(bool indicateSelection)
        {
            if (!IsShowing) return;
            IsShowing = false;

            if (indicateSelection)
            {
                _toolSlotListView.HideWithIndicateSelection(true);
            }
            else
            {
                _toolSlotListView.Hide(false, true);
            }


            // The coroutine runs on this component, so it needs the object to be active.
            StartCoroutine(HideRoutine());
        }

        IEnumerator HideRoutine()
        {
            // Reverts the action map switch made in Initialize, then waits until the end of the
            // frame before raising _onHide.
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            yield return new WaitForEndOfFrame();
            _onHide.Invoke();
        }

        /// <summary>
        /// Bound as the list view's callback in BindViews. An unavailable slot closes the selector
        /// without equipping anything.
        /// </summary>
        void EquipTool()
        {
            var slot = _toolSlotListView.CurrentlySelectedSlot;
            if (!slot.IsAvailable)
            {
                Hide();
                return;
            }

            _toolController.EquipTool(slot.Type);
            Hide(true);
        }

        void Initialize()
        {
            // Input is moved to the selector's action map before the list is initialized, and
            // HideRoutine later switches it back.
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.ToolSelector", true);
            _toolSlotListView.Initialize(_toolController, _ignorePriorInput);
        }
    }
}
