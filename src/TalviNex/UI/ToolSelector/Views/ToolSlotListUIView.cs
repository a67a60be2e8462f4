/*
 * Shows the tool selector's slots and handles its navigate and submit input. Initialize maps the
 * controller's tools to slots by index, turns off slots past the tool count and selects the tool
 * in hand. The navigate and submit actions are hooked while the object is enabled but act only
 * while UpdateInput is true. Submits go to callbacks added by BindEvents, and the owner reads
 * CurrentlySelectedSlot for the choice. Show and every hide first stop a pending delayed hide, so
 * an old one cannot close a newly shown list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.UI.ToolSelector.Views
{
    /// <summary>
    /// The tool selector's slots, one per tool of the controller in its order. While UpdateInput is on, the
    /// navigate input moves the selection and submit raises the bound callback. Hiding with the selection
    /// indicated keeps the chosen slot shown for a moment first.
    /// </summary>
    public class ToolSlotListUIView : UIView
    {
        [SerializeField] private List<ToolSlotUIView> _slots = new List<ToolSlotUIView>();
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private InputActionReference _navigateActionReference;
        [SerializeField] private InputActionReference _submitActionReference;
        /// <summary>
        /// A realtime wait, so the delay also runs while the time scale is zero.
        /// </summary>
        [SerializeField] private float _indicateSelectionSeconds = 0.3f;

        private event Action _onSubmit;
        /// <summary>
        /// Select keeps this within 0..Count-1; with no slots it is 0 and CurrentlySelectedSlot
        /// gives null.
        /// </summary>
        private int _selectedIndex;
        private Coroutine _hideCoroutine;

        public bool UpdateInput { get; set; }

        public ToolSlotUIView CurrentlySelectedSlot =>
            _selectedIndex >= 0 && _selectedIndex < _slots.Count ? _slots[_selectedIndex] : null;

        public void BindEvents(Action onSubmit) => _onSubmit += onSubmit;

        public void UnbindEvents(Action onSubmit) => _onSubmit -= onSubmit;

        private void OnEnable()
        {
            if (_navigateActionReference && _navigateActionReference.action != null)
                _navigateActionReference.action.performed += NavigatePerformed;
            if (_submitActionReference && _submitActionReference.action != null)
                _submitActionReference.action.performed += SubmitPerformed;
        }

        private void OnDisable()
        {
            if (_navigateActionReference && _navigateActionReference.action != null)
                _navigateActionReference.action.performed -= NavigatePerformed;
            if (_submitActionReference && _submitActionReference.action != null)
                _submitActionReference.action.performed -= SubmitPerformed;
        }

        /// <summary>
        /// Fills the slots from the controller's tools and selects the tool in hand.
        /// </summary>
        public void Initialize(ToolController toolController, bool ignorePriorInput)
        {
            var tools = toolController ? toolController.Tools : null;
            for (int i = 0; i < _slots.Count; i++)
            {
                var slot = _slots[i];
                if (!slot)
                    continue;

                var tool = tools != null && i < tools.Count ? tools[i] : null;
                // A slot with no tool is turned off, but SetUp still receives null.
                slot.gameObject.SetActive(tool);
                slot.SetUp(tool);
            }

            // ignorePriorInput turns input off; otherwise UpdateInput keeps its value, so
            // Initialize never turns it on.
            UpdateInput = UpdateInput && !ignorePriorInput;
            // Select clamps the index: with 5 slots, a controller index of 7 selects slot 4.
            Select(toolController ? toolController.CurrentToolIndex : 0);
        }

        public void SelectToolImmediately(ToolController toolController, int index)
        {
            Initialize(toolController, false);
            // Out-of-range, missing or inactive slots are ignored after the refresh, and no submit
            // is raised.
            if (index < 0 || index >= _slots.Count || !_slots[index] || !_slots[index].gameObject.activeSelf)
                return;

            Select(index);
            // Raises the submit callbacks even while UpdateInput is false.
            _onSubmit?.Invoke();
        }

        public void Show(bool immediately, Action onComplete)
        {
            StopHide();
            gameObject.SetActive(true);
            if (_canvasGroup)
                _canvasGroup.alpha = 1f;
            onComplete?.Invoke();
        }

        /// <summary>
        /// Hides the list and stops taking input; with <paramref name="immediately"/> the list object is also turned
        /// off at once.
        /// </summary>
        public void Hide(bool immediately, bool stopInput)
        {
            StopHide();
            if (stopInput)
                UpdateInput = false;
            if (_canvasGroup)
                _canvasGroup.alpha = 0f;
            // Without immediately, only the alpha drops; the object stays active and its input
            // stays hooked unless stopInput cleared UpdateInput.
            if (immediately)
                gameObject.SetActive(false);
        }

        public void HideWithIndicateSelection(bool stopInput)
        {
            if (stopInput)
                UpdateInput = false;
            StopHide();
            // A coroutine cannot start on an inactive object, so an inactive list is hidden at
            // once.
            if (isActiveAndEnabled)
                _hideCoroutine = StartCoroutine(HideAfterIndication());
            else
                Hide(false, false);
        }

        private IEnumerator HideAfterIndication()
        {
            yield return new WaitForSecondsRealtime(_indicateSelectionSeconds);
            _hideCoroutine = null;
            // The caller already decided about input before the wait, so this hide passes false.
            Hide(false, false);
        }

        private void StopHide()
        {
            if (_hideCoroutine != null)
                StopCoroutine(_hideCoroutine);
            _hideCoroutine = null;
        }

        private void Select(int index)
        {
            _selectedIndex = Mathf.Clamp(index, 0, Mathf.Max(0, _slots.Count - 1));
            for (int i = 0; i < _slots.Count; i++)
            {
                if (_slots[i])
                    _slots[i].SetSelected(i == _selectedIndex);
            }
        }

        private void NavigatePerformed(InputAction.CallbackContext context)
        {
            if (!UpdateInput || _slots.Count == 0)
                return;

            var value = context.ReadValue<Vector2>();
            // The larger axis wins. Right and down step forward, and left and up step back, since
            // y is negated: (0.2, -0.9) gives step 1.
            var step = Mathf.Abs(value.x) >= Mathf.Abs(value.y) ? Math.Sign(value.x) : -Math.Sign(value.y);
            if (step == 0)
                return;

            // Tries at most Count slots in the step's direction, skipping missing or inactive
            // ones; if none qualifies, the selection stays. With 5 slots, index 4 and step 1, the
            // first try is ((4 + 1) % 5 + 5) % 5 = 0.
            for (int moved = 1; moved <= _slots.Count; moved++)
            {
                var index = ((_selectedIndex + step * moved) % _slots.Count + _slots.Count) % _slots.Count;
                if (_slots[index] && _slots[index].gameObject.activeSelf)
                {
                    Select(index);
                    return;
                }
            }
        }

        private void SubmitPerformed(InputAction.CallbackContext context)
        {
            if (UpdateInput)
                _onSubmit?.Invoke();
        }
    }
}
