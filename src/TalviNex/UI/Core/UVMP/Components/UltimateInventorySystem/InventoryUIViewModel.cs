/*
 * Displays an item collection in a grid and turns the player's input into events for the page
 * while the grid is selected. BindItemCollection subscribes to the collection's updates, and
 * RefreshSlots copies its stacks into the grid. Update polls selection changes and the hold timer.
 * Submit is timed from its start to its release, so a short press taps and a long press holds. A
 * started drag changes what submit and cancel do until it ends. Sort, batch move and move all fire
 * only when their Is...Available flag is set and no drag is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    /// <summary>
    /// One inventory view of a page: a grid showing an item collection and the prompts under it. While the grid
    /// is selected it turns the player's input into events for the page's handler: moving the cursor selects,
    /// submit is a tap or (held long enough) a hold, cancel cancels a drag first, and sort, batch move and move
    /// all run when the handler allows them.
    /// </summary>
    public class InventoryUIViewModel : UIViewModel, IInventoryPresenter
    {
        [SerializeField] private InventoryGridUIViewModel _itemSlotsViewModel;
        [SerializeField] private InventoryInputPromptUIViewModel _inputPromptListViewModel;
        [SerializeField] private RectTransform _containerRectTransform;
        [SerializeField] private InputActionReference _submitActionReference;
        [SerializeField] private InputActionReference _cancelActionReference;
        [SerializeField] private InputActionReference _sortActionReference;
        [SerializeField] private InputActionReference _batchMoveActionReference;
        [SerializeField] private InputActionReference _moveAllToCurrentActionReference;
        /// <summary>
        /// Measured in unscaled seconds, so a hold still completes while the time scale is 0.
        /// </summary>
        [SerializeField] private float _holdSubmitDuration = 0.5f;

        private ItemCollection _itemCollection;
        private List<InventoryInputPrompt> _inputPrompts = new List<InventoryInputPrompt>();
        private int _customMaxSlotCount;
        /// <summary>
        /// _lastSelectedIndex and _wasSelected let OnSelect fire only on a change.
        /// </summary>
        private int _lastSelectedIndex = -1;
        private bool _wasSelected;
        /// <summary>
        /// -1 means submit is not held. _isHoldPerformed makes the hold fire once per press and
        /// stops the release from also counting as a tap.
        /// </summary>
        private float _submitPressedTime = -1f;
        private bool _isHoldPerformed;
        /// <summary>
        /// -1 means no drag is in progress; otherwise this is the grid index the drag started from.
        /// </summary>
        private int _dragFromIndex = -1;

        public event Action<ItemCollection, int> OnSelect;
        public event Action<ItemCollection, int> OnTapSubmit;
        public event Action<ItemCollection, int> OnHoldSubmit;
        public event Action OnCancel;
        public event Action<ItemCollection, int> OnDragBegin;
        public event Action<ItemCollection, int, int> OnDragEnd;
        public event Action OnSorted;
        public event Action OnBatchMove;
        public event Action OnMoveAllToCurrent;

        public IInventoryGridItemPresenter.ItemSlotUpdatedCallback AfterInventorySlotUpdatedCallback { get; set; }
        public Func<ItemStack, bool> PredicateAvailableItemMethod { get; set; }

        public IInventoryGridPresenter ItemSlotsPresenter => _itemSlotsViewModel;
        public IInventoryInputPromptListPresenter InputPromptListPresenter => _inputPromptListViewModel;
        public ItemCollection ItemCollection => _itemCollection;
        public RectTransform ContainerRectTransform => _containerRectTransform;

        // The page hands its own input actions to each inventory view of its layout; an enabled view listens to the new ones.
        public InputActionReference SubmitActionReference { get => _submitActionReference; set => SetActionReference(ref _submitActionReference, value); }
        public InputActionReference CancelActionReference { get => _cancelActionReference; set => SetActionReference(ref _cancelActionReference, value); }
        public InputActionReference SortActionReference { get => _sortActionReference; set => SetActionReference(ref _sortActionReference, value); }
        public InputActionReference BatchMoveActionReference { get => _batchMoveActionReference; set => SetActionReference(ref _batchMoveActionReference, value); }
        public InputActionReference MoveAllToCurrentActionReference { get => _moveAllToCurrentActionReference; set => SetActionReference(ref _moveAllToCurrentActionReference, value); }

        /// <summary>
        /// While enabled, the handlers are removed from the old action before the field changes and
        /// added to the new one afterwards. Assigning the same reference does nothing.
        /// </summary>
        private void SetActionReference(ref InputActionReference field, InputActionReference value)
        {
            if (field == value)
                return;
            var bound = isActiveAndEnabled;
            if (bound)
                UnbindViews();
            field = value;
            if (bound)
                BindViews();
        }

        public bool IsSortAvailable { get; set; }
        public bool IsBatchMoveAvailable { get; set; }
        public bool IsMoveAllToCurrentAvailable { get; set; }
        public bool IsDragging => _dragFromIndex >= 0;
        public bool IsHoldingSubmit => _submitPressedTime >= 0f;
        public bool IsSelected => _itemSlotsViewModel && _itemSlotsViewModel.IsSelected;

        public int SelectedIndex
        {
            get => _itemSlotsViewModel ? _itemSlotsViewModel.SelectedIndex : -1;
            set
            {
                if (_itemSlotsViewModel)
                    _itemSlotsViewModel.SelectedIndex = value;
            }
        }

        /// <summary>
        /// The number of slots shown; 0 shows as many as the collection has.
        /// </summary>
        public int CustomMaxSlotCount
        {
            get => _customMaxSlotCount;
            set
            {
                _customMaxSlotCount = value;
                RefreshSlots();
            }
        }

        public List<InventoryInputPrompt> InputPrompts
        {
            get => _inputPrompts;
            set
            {
                _inputPrompts = value ?? new List<InventoryInputPrompt>();
                if (_inputPromptListViewModel)
                    _inputPromptListViewModel.SetData(_inputPrompts);
            }
        }

        protected override void BindViews()
        {
            if (_itemSlotsViewModel)
                _itemSlotsViewModel.OnItemSlotUpdated += ItemSlotsViewModel_ItemSlotUpdated;
            // Submit listens to started and canceled so Update can time the press. The other
            // actions only need performed.
            Subscribe(_submitActionReference, OnSubmitStarted, OnSubmitCanceled);
            Subscribe(_cancelActionReference, OnCancelPerformed, null);
            Subscribe(_sortActionReference, OnSortPerformed, null);
            Subscribe(_batchMoveActionReference, OnBatchMovePerformed, null);
            Subscribe(_moveAllToCurrentActionReference, OnMoveAllToCurrentPerformed, null);
        }

        protected override void UnbindViews()
        {
            if (_itemSlotsViewModel)
                _itemSlotsViewModel.OnItemSlotUpdated -= ItemSlotsViewModel_ItemSlotUpdated;
            Unsubscribe(_submitActionReference, OnSubmitStarted, OnSubmitCanceled);
            Unsubscribe(_cancelActionReference, OnCancelPerformed, null);
            Unsubscribe(_sortActionReference, OnSortPerformed, null);
            Unsubscribe(_batchMoveActionReference, OnBatchMovePerformed, null);
            Unsubscribe(_moveAllToCurrentActionReference, OnMoveAllToCurrentPerformed, null);
            // Clearing the press time keeps a press that started before unbinding from firing a
            // hold or tap later.
            _submitPressedTime = -1f;
        }

        private static void Subscribe(InputActionReference reference, Action<InputAction.CallbackContext> onStartedOrPerformed,
            Action<InputAction.CallbackContext> onCanceled)
        {
            if (!reference || reference.action == null)
                return;

            // A canceled handler marks a timed action, so the first handler goes on started;
            // otherwise it goes on performed.
            if (onCanceled != null)
            {
                reference.action.started += onStartedOrPerformed;
                reference.action.canceled += onCanceled;
            }
            else
            {
                reference.action.performed += onStartedOrPerformed;
            }
        }

        private static void Unsubscribe(InputActionReference reference, Action<InputAction.CallbackContext> onStartedOrPerformed,
            Action<InputAction.CallbackContext> onCanceled)
        {
            if (!reference || reference.action == null)
                return;

            // The handler is removed from both started and performed, since Subscribe chose one
            // based on onCanceled.
            reference.action.started -= onStartedOrPerformed;
            reference.action.performed -= onStartedOrPerformed;
            if (onCanceled != null)
                reference.action.canceled -= onCanceled;
        }

        private void Update()
        {
            var isSelected = IsSelected;
            // OnSelect fires when the grid gains selection or the index changes. Selected at 4
            // fires (coll, 4); staying at 4 does nothing; moving to 5 fires again. Regaining
            // selection at 5 fires even though the index is the same.
            if (isSelected && (!_wasSelected || SelectedIndex != _lastSelectedIndex))
            {
                _lastSelectedIndex = SelectedIndex;
                OnSelect?.Invoke(_itemCollection, _lastSelectedIndex);
            }
            _wasSelected = isSelected;

            // Pressed at t = 10.0 with a 0.5 duration, the first Update at or after 10.5 fires
            // OnHoldSubmit once. Releasing at 10.3 gives a tap instead.
            if (IsHoldingSubmit && !_isHoldPerformed && UnityEngine.Time.unscaledTime - _submitPressedTime >= _holdSubmitDuration)
            {
                _isHoldPerformed = true;
                OnHoldSubmit?.Invoke(_itemCollection, SelectedIndex);
            }
        }

        private void OnSubmitStarted(InputAction.CallbackContext context)
        {
            // A press that starts while the grid is not selected is never timed, so its release is
            // ignored as well.
            if (!IsSelected)
                return;

            _submitPressedTime = UnityEngine.Time.unscaledTime;
            _isHoldPerformed = false;
        }

        private void OnSubmitCanceled(InputAction.CallbackContext context)
        {
            if (!IsHoldingSubmit)
                return;

            // The timer is always cleared. A release after a hold, or after the grid has lost
            // selection, then does nothing more.
            _submitPressedTime = -1f;
            if (_isHoldPerformed || !IsSelected)
                return;

            // During a drag, the release drops the item at the selected slot instead of tapping.
            if (IsDragging)
                EndDrag();
            else
                OnTapSubmit?.Invoke(_itemCollection, SelectedIndex);
        }

        private void OnCancelPerformed(InputAction.CallbackContext context)
        {
            if (!IsSelected)
                return;

            // While dragging, the first cancel only cancels the drag; a second cancel reaches
            // OnCancel.
            if (IsDragging)
                CancelDrag();
            else
                OnCancel?.Invoke();
        }

        private void OnSortPerformed(InputAction.CallbackContext context)
        {
            if (IsSelected && IsSortAvailable && !IsDragging)
                Sort();
        }

        private void OnBatchMovePerformed(InputAction.CallbackContext context)
        {
            if (IsSelected && IsBatchMoveAvailable && !IsDragging)
                OnBatchMove?.Invoke();
        }

        private void OnMoveAllToCurrentPerformed(InputAction.CallbackContext context)
        {
            if (IsSelected && IsMoveAllToCurrentAvailable && !IsDragging)
                OnMoveAllToCurrent?.Invoke();
        }

        private void ItemSlotsViewModel_ItemSlotUpdated(IInventoryGridItemPresenter presenter, ItemStack model)
        {
            // Only non-empty stacks go through the predicate. The page's
            // AfterInventorySlotUpdatedCallback runs last and can override the result.
            if (model != null && model.Amount > 0 && PredicateAvailableItemMethod != null)
                presenter.IsEnabled = PredicateAvailableItemMethod(model);
            AfterInventorySlotUpdatedCallback?.Invoke(presenter, model);
        }

        public void BindItemCollection(ItemCollection itemCollection)
        {
            // Unbinding first cancels any drag, drops the old subscription and clears the grid, so
            // switching collections never mixes their stacks.
            UnbindItemCollection();
            _itemCollection = itemCollection;
            if (_itemCollection != null)
                _itemCollection.OnItemCollectionUpdate += RefreshSlots;
            RefreshSlots();
        }

        public void UnbindItemCollection()
        {
            if (IsDragging)
                CancelDrag();
            if (_itemCollection != null)
                _itemCollection.OnItemCollectionUpdate -= RefreshSlots;
            _itemCollection = null;
            if (_itemSlotsViewModel)
            {
                _itemSlotsViewModel.ClearItemSlots();
                _itemSlotsViewModel.ClearItemStacks();
            }
        }

        private void RefreshSlots()
        {
            if (!_itemSlotsViewModel || _itemCollection == null)
                return;

            // A slot collection also passes its slot layout to the grid before the stacks are set.
            if (_itemCollection is ItemSlotCollection itemSlotCollection)
                _itemSlotsViewModel.SetItemSlots(itemSlotCollection);

            // The custom count comes first, then a fixed-size collection's NumberOfStacks, and 0
            // otherwise. For example, a custom count of 0 with a 24-stack fixed collection shows
            // 24 slots, and a custom count of 30 shows 30.
            var maxSlotCount = _customMaxSlotCount > 0 ? _customMaxSlotCount
                : _itemCollection is FixedSizeItemCollection fixedSize ? fixedSize.NumberOfStacks : 0;
            _itemSlotsViewModel.SetItemStacks(_itemCollection.GetAllItemStacks(), maxSlotCount);
        }

        public ItemStack GetItemStackByIndex(int index)
        {
            // Returns null with no collection or an out-of-range index. It reads GetAllItemStacks
            // on each call.
            var stacks = _itemCollection?.GetAllItemStacks();
            return stacks != null && index >= 0 && index < stacks.Count ? stacks[index] : null;
        }

        public bool IsEmptySlot(int index)
        {
            var stack = GetItemStackByIndex(index);
            return stack == null || stack.Item == null || stack.Amount <= 0;
        }

        public RectTransform GetItemSlotTransformByModelIndex(int index) =>
            _itemSlotsViewModel ? _itemSlotsViewModel.GetItemTransformByModelIndex(index) : null;

        public Rect GetContainerWorldRect()
        {
            var rectTransform = _containerRectTransform ? _containerRectTransform : transform as RectTransform;
            if (!rectTransform)
                return default;

            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so corners
            // 0 and 2 give the minimum and maximum. Without a RectTransform the result is a
            // default Rect.
            return Rect.MinMaxRect(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
        }

        /// <summary>
        /// Moves up to <paramref name="amount"/> of the stack into the other collection and returns how many moved
        /// (0 when it has no room).
        /// </summary>
        public int MoveItemTo(ItemStack itemStack, int amount, ItemCollection desiredItemCollection)
        {
            if (itemStack?.Item == null || desiredItemCollection == null || _itemCollection == null)
                return 0;

            // For a stack of 10 with amount 15, 10 are offered. If the target accepts 6, exactly 6
            // are removed from this stack. An amount of 0 or less moves nothing.
            amount = Mathf.Min(amount, itemStack.Amount);
            var item = itemStack.Item;
            int moved = amount > 0 ? InventoryUtility.AddItem(desiredItemCollection, new ItemInfo(item, amount)) : 0;
            if (moved > 0)
                _itemCollection.RemoveItem(new ItemInfo(moved, item, _itemCollection, itemStack));
            return moved;
        }

        /// <summary>
        /// Puts the collection's items back in order: by category, then by item, larger stacks first.
        /// </summary>
        public void Sort()
        {
            if (_itemCollection == null)
                return;

            // Empty stacks are skipped, and item and amount are copied before the collection is
            // emptied. Comparison is ordinal, and an item without a category sorts first under an
            // empty name. Two stacks of one item, 3 and 7, come back as 7, then 3.
            var itemInfos = _itemCollection.GetAllItemStacks()
                .Where(stack => stack?.Item != null && stack.Amount > 0)
                .Select(stack => new ItemInfo(stack.Item, stack.Amount))
                .OrderBy(info => info.Item.Category ? info.Item.Category.name : string.Empty, StringComparer.Ordinal)
                .ThenBy(info => info.Item.ItemDefinition.name, StringComparer.Ordinal)
                .ThenByDescending(info => info.Amount)
                .ToList();

            _itemCollection.RemoveAll(true);
            foreach (var itemInfo in itemInfos)
                InventoryUtility.AddItem(_itemCollection, itemInfo);

            // The grid is refreshed before OnSorted, so handlers see the sorted slots.
            RefreshSlots();
            OnSorted?.Invoke();
        }

        public void Select()
        {
            if (_itemSlotsViewModel && EventSystem.current)
#pragma warning disable CS0618
                EventSystem.current.SetSelectedGameObject(_itemSlotsViewModel.View.gameObject);
#pragma warning restore CS0618
        }

        public void JumpTo(int index)
        {
            if (_itemSlotsViewModel)
                _itemSlotsViewModel.JumpTo(index);
        }

        public void BeginDrag()
        {
            // A drag starts only from a non-empty selected slot and never replaces one that is
            // already running.
            if (IsDragging || IsEmptySlot(SelectedIndex))
                return;

            _dragFromIndex = SelectedIndex;
            OnDragBegin?.Invoke(_itemCollection, _dragFromIndex);
        }

        public void EndDrag()
        {
            if (!IsDragging)
                return;

            // The drag state is cleared before OnDragEnd fires, so a handler sees IsDragging as
            // false and may start a new drag.
            var from = _dragFromIndex;
            _dragFromIndex = -1;
            OnDragEnd?.Invoke(_itemCollection, from, SelectedIndex);
        }

        public void CancelDrag()
        {
            if (!IsDragging)
                return;

            // No event fires; the cursor only jumps back to the slot the drag started from.
            var from = _dragFromIndex;
            _dragFromIndex = -1;
            JumpTo(from);
        }
    }
}
