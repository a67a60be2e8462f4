/*
 * Builds a context menu from a list of actions and runs the one the player picks. Open turns the
 * actions into buttons in descending priority order, places the panel at the target and selects
 * the first enabled button. A submit either runs the action's callback straight away or first
 * switches to the counter. While the counter is shown, horizontal move input changes AdjustedValue
 * and cancel returns to the list. Button i always runs action i, so _itemViews and _actions stay
 * index-aligned. Open resets the cancel action, so SetLastActionAsCancel only has an effect when
 * it is called after Open.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
    /// <summary>
    /// A context menu opened next to a slot: one button per action, by descending priority; a disabled action
    /// is shown greyed out. An action that requires a number first asks for it on the counter (left/right
    /// adjusts between 1 and its maximum, submit confirms, cancel goes back). Cancel on the list runs the action
    /// marked as cancel, or closes the menu.
    /// </summary>
    public class ContextMenuUIViewModel : UIViewModel, IContextMenuPresenter
    {
        [SerializeField] private RectTransform _panel;
        [SerializeField] private Transform _itemContainer;
        [SerializeField] private Button _itemPrefab;
        [SerializeField] private AdjustCounterUIViewModel _adjustCounterViewModel;
        [SerializeField] private InputActionReference _moveActionReference;
        [SerializeField] private InputActionReference _cancelActionReference;

        /// <summary>
        /// Index-aligned with _actions: the button at position i submits index i. Both lists are
        /// rebuilt together by Open and emptied by Close.
        /// </summary>
        private readonly List<Button> _itemViews = new List<Button>();
        private List<ContextMenuAction> _actions = new List<ContextMenuAction>();
        private ContextMenuAction _cancelAction;
        /// <summary>
        /// Non-null only while the counter is shown. _adjustingIndex holds the button to reselect
        /// when cancel leaves the counter.
        /// </summary>
        private ContextMenuAction _adjustingAction;
        private int _adjustingIndex = -1;

        public bool IsShowing { get; private set; }

        /// <summary>
        /// The amount chosen for the last action run (its initial value when it asks for none).
        /// </summary>
        public int AdjustedValue { get; private set; }

        /// <summary>
        /// Each input action is subscribed only when both the reference and its action exist.
        /// UnbindViews applies the same test, so the two stay paired.
        /// </summary>
        protected override void BindViews()
        {
            if (_moveActionReference && _moveActionReference.action != null)
                _moveActionReference.action.performed += OnMovePerformed;
            if (_cancelActionReference && _cancelActionReference.action != null)
                _cancelActionReference.action.performed += OnCancelPerformed;
        }

        protected override void UnbindViews()
        {
            if (_moveActionReference && _moveActionReference.action != null)
                _moveActionReference.action.performed -= OnMovePerformed;
            if (_cancelActionReference && _cancelActionReference.action != null)
                _cancelActionReference.action.performed -= OnCancelPerformed;
        }

        public void Open(RectTransform target, IEnumerable<ContextMenuAction> actions)
        {
            ClearItems();
            // Null actions are dropped. OrderByDescending is a stable sort, so actions with equal
            // priority keep the order they were passed in. A null sequence gives an empty menu.
            _actions = actions?.Where(x => x != null).OrderByDescending(x => x.Priority).ToList() ?? new List<ContextMenuAction>();
            _cancelAction = null;
            StopAdjusting();

            for (int i = 0; i < _actions.Count; i++)
            {
                // A for-loop variable is shared by all iterations, so each click lambda needs its
                // own copy. Without it, every button would submit _actions.Count.
                var index = i;
                var item = Instantiate(_itemPrefab, _itemContainer ? _itemContainer : transform);
                item.gameObject.SetActive(true);
                item.interactable = _actions[i].IsEnabled;
                var label = item.GetComponentInChildren<TMP_Text>(true);
                if (label)
                    label.text = _actions[i].DisplayText;
                item.onClick.AddListener(() => Submit(index));
                _itemViews.Add(item);
            }

            if (_panel && target)
                _panel.position = target.position;

            gameObject.SetActive(true);
            IsShowing = true;
            // FindIndex returns -1 when every action is disabled; SelectItem ignores -1 and leaves
            // the current selection unchanged.
            SelectItem(_actions.FindIndex(x => x.IsEnabled));
        }

        /// <summary>
        /// Picks the last action after sorting, which is the lowest-priority one. It is null when
        /// the menu is empty.
        /// </summary>
        public void SetLastActionAsCancel()
        {
            _cancelAction = _actions.LastOrDefault();
        }

        public void Close()
        {
            StopAdjusting();
            ClearItems();
            _actions = new List<ContextMenuAction>();
            _cancelAction = null;
            IsShowing = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Number actions take two submits. The first shows the counter; a second submit on the
        /// same action while it is adjusting runs the callback with AdjustedValue. Submitting a
        /// different number action moves the counter to that action instead.
        /// </summary>
        private void Submit(int index)
        {
            if (!IsShowing || index < 0 || index >= _actions.Count)
                return;

            var action = _actions[index];
            if (!action.IsEnabled)
                return;

            if (action.RequiresNumber && _adjustingAction != action)
            {
                StartAdjusting(action, index);
                return;
            }

            // No clamping is applied here, so a non-number action reports its InitialValue exactly
            // as given.
            if (!action.RequiresNumber)
                AdjustedValue = action.InitialValue;
            // The counter is closed before the callback runs, so a callback that calls Close or
            // Open does not find it still active.
            StopAdjusting();
            action.Callback?.Invoke(this);
        }

        private void StartAdjusting(ContextMenuAction action, int index)
        {
            _adjustingAction = action;
            _adjustingIndex = index;
            // The range is 1 to max(1, maximum). For example, InitialValue 0 with maximum 5 gives
            // 1, InitialValue 8 gives 5, and a maximum of 0 always gives 1.
            AdjustedValue = Mathf.Clamp(action.InitialValue, 1, Mathf.Max(1, action.MaximumAdjustableValue));
            if (_adjustCounterViewModel)
            {
                _adjustCounterViewModel.gameObject.SetActive(true);
                _adjustCounterViewModel.Total = action.MaximumAdjustableValue;
                _adjustCounterViewModel.Amount = AdjustedValue;
                _adjustCounterViewModel.IsFocused = true;
            }
        }

        private void StopAdjusting()
        {
            _adjustingAction = null;
            _adjustingIndex = -1;
            if (_adjustCounterViewModel)
            {
                _adjustCounterViewModel.IsFocused = false;
                _adjustCounterViewModel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only the x axis counts, with a 0.5 dead zone. x = 0.7 steps +1, x = -0.9 steps -1 and x
        /// = 0.3 is ignored. Each performed event moves by exactly one step.
        /// </summary>
        private void OnMovePerformed(InputAction.CallbackContext context)
        {
            if (!IsShowing || _adjustingAction == null)
                return;

            var x = context.ReadValue<Vector2>().x;
            var sign = x > 0.5f ? 1 : x < -0.5f ? -1 : 0;
            if (sign == 0)
                return;

            // With AdjustedValue 5 and a maximum of 5, a +1 step clamps back to 5. The counter
            // still receives the value and plays the animation.
            AdjustedValue = Mathf.Clamp(AdjustedValue + sign, 1, Mathf.Max(1, _adjustingAction.MaximumAdjustableValue));
            if (_adjustCounterViewModel)
            {
                _adjustCounterViewModel.Amount = AdjustedValue;
                _adjustCounterViewModel.PlayAdjustAnimation(sign);
            }
        }

        /// <summary>
        /// Cancel first leaves the counter and reselects the action's button. Otherwise it runs the
        /// cancel action, which leaves the menu open unless that callback closes it, or it closes
        /// the menu.
        /// </summary>
        private void OnCancelPerformed(InputAction.CallbackContext context)
        {
            if (!IsShowing)
                return;

            if (_adjustingAction != null)
            {
                var index = _adjustingIndex;
                StopAdjusting();
                SelectItem(index);
                return;
            }

            if (_cancelAction != null)
                _cancelAction.Callback?.Invoke(this);
            else
                Close();
        }

        private void SelectItem(int index)
        {
            if (index >= 0 && index < _itemViews.Count && EventSystem.current)
                EventSystem.current.SetSelectedGameObject(_itemViews[index].gameObject);
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, but the list is emptied at once so the
        /// next Open starts from index 0.
        /// </summary>
        private void ClearItems()
        {
            foreach (var item in _itemViews)
            {
                if (item)
                    Destroy(item.gameObject);
            }
            _itemViews.Clear();
        }
    }
}
