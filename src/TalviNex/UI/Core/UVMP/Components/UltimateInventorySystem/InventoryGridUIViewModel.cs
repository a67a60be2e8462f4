/*
 * Feeds a scrolling inventory grid. Item stacks and optional item slots are stored here, and each
 * cell presenter pulls its content by index when OnCellUpdate runs. SetItemStacks,
 * ClearItemStacks, SetItemSlots and ClearItemSlots replace the stored lists and then rebuild the
 * view data. Presenters are collected as cells are first updated, and Refresh,
 * GetItemTransformByModelIndex and the forwarding of slot-updated callbacks all work through that
 * collection. When slots are set, they decide the cell count; stacks fill the cells, and cells
 * past the last stack are marked locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EasingCore;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.UI.Panels;
using Opsive.UltimateInventorySystem.UI.Panels.Collections;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    [MovedFrom("TalviNex.UI.NewInventory.ViewModels", sourceAssemblyName: "TalviNex.UI.NewInventory")]
    public class InventoryGridUIViewModel : FancyGridUIViewModel<IInventoryGridItemPresenter>, IInventoryGridPresenter
    {
        private int _maxStackCount = 0;

        /// <summary>
        /// Setting this calls Refresh only on presenters already registered. The setter makes no
        /// RefreshViewData call itself.
        /// </summary>
        public int MaxStackCount
        {
            get => _maxStackCount;
            set
            {
                _maxStackCount = value;
                Refresh();
            }
        }

        [field: SerializeField]
        public bool ShowExactMaxStackCount { get; private set; } = false;

        /// <summary>
        /// Backing field for FocusedCursorState. As with MaxStackCount, assigning the property
        /// refreshes registered presenters.
        /// </summary>
        private CursorState _selectedCursorState;

        public CursorState FocusedCursorState
        {
            get => _selectedCursorState;
            set
            {
                _selectedCursorState = value;
                Refresh();
            }
        }

        private List<ItemStack> _itemStacks = new List<ItemStack>();
        private List<Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot> _itemSlots = new List<Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot>();
        private bool _hasItemSlots = false;

        /// <summary>
        /// Presenters seen by OnCellUpdate, each added once. The list is cleared whenever stacks
        /// are replaced or cleared, so Refresh and transform lookups only reach presenters updated
        /// since then.
        /// </summary>
        private List<IInventoryGridItemPresenter> _itemPresenters = new List<IInventoryGridItemPresenter>();

        /// <summary>
        /// Slots take precedence once SetItemSlots has run. For example, 3 stacks with 8 slots
        /// gives 8 cells, and the 5 cells past the stacks show as locked in OnCellUpdate. Without
        /// slots, the count is just the number of stacks, or 0 if the list is null.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (!_hasItemSlots) {
                    return _itemStacks?.Count ?? 0;
                }

                return _itemSlots.Count;
            }
        }

        public IReadOnlyList<Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot> ItemSlots
        {
            get => _itemSlots;
        }

        [Obsolete("UIViewModel에서 리펙토링 후 소급 적용이 필요합니다.")]
        public FancyGridUIView View
        {
            get => _view;
        }

        public event IInventoryGridItemPresenter.ItemSlotUpdatedCallback OnItemSlotUpdated;

        protected override void BindViews()
        {
            base.BindViews();
        }

        /// <summary>
        /// ClearItemStacks runs before the base unbind, so its RefreshViewData call happens ahead
        /// of the base teardown.
        /// </summary>
        protected override void UnbindViews()
        {
            ClearItemStacks();

            base.UnbindViews();
        }

        /// <summary>
        /// With no cap (0 or less), the base count is used. With a cap of, say, 20, this returns 20
        /// when ShowExactMaxStackCount is set; otherwise it returns whatever
        /// ItemCountToDisplayItemCount derives from 20.
        /// </summary>
        public override int GetDisplayItemCount()
        {
            if (_maxStackCount <= 0) {
                return base.GetDisplayItemCount();
            }

            if (!ShowExactMaxStackCount) {
                return ItemCountToDisplayItemCount(_maxStackCount);
            }

            return _maxStackCount;
        }

        public override void OnCellUpdate(IInventoryGridItemPresenter childPresenter)
        {
            // Each presenter is registered, and wired to forward its slot-updated callback to
            // OnItemSlotUpdated, only the first time it is seen.
            if (!_itemPresenters.Contains(childPresenter)) {
                _itemPresenters.Add(childPresenter);

                childPresenter.OnItemSlotUpdated = InvokeItemSlotUpdated;
            }

            // A presenter may be handed a different index on a later update, so earlier content is
            // cleared before anything new is set.
            childPresenter.ClearContent();

            var cellIndex = childPresenter.Index;

            // A slot's category can supply a placeholder sprite through its PlaceholderIcon
            // attribute. Cells beyond the slot list get no placeholder here.
            if (_itemSlots.Count > 0 && cellIndex < _itemSlots.Count) {
                var itemSlot = _itemSlots[cellIndex];

                // Category에 기본 Placeholder Icon 설정
                var itemCategory = itemSlot.Category;
                if (itemCategory != null && itemCategory.TryGetCategoryAttributeValue("PlaceholderIcon", out Sprite placeholder)) {
                    childPresenter.Placeholder = placeholder;
                }
            }

            if (_itemStacks == null) {
                return;
            }

            // Cells past the last stack are locked. With 5 stacks, cell 7 is locked and left
            // empty. A negative index is not locked, but it also gets no stack.
            childPresenter.IsLocked = (cellIndex >= _itemStacks.Count);
            if (cellIndex < 0 || cellIndex >= _itemStacks.Count) {
                return;
            }

            var itemStack = _itemStacks[childPresenter.Index];
            // A null or zero-amount stack leaves the cell cleared but unlocked.
            if (itemStack == null || itemStack.Amount == 0) {
                return;
            }

            // A non-empty stack that is not initialized throws here instead of being shown.
            if (!itemStack.IsInitialized) {
                throw new InvalidOperationException();
            }

            childPresenter.SetItemStack(itemStack);
        }

        private void InvokeItemSlotUpdated(IInventoryGridItemPresenter presenter, ItemStack model)
        {
            OnItemSlotUpdated?.Invoke(presenter, model);
        }

        protected override void OnSubmitItem()
        {
            // 아이템 상호작용은 아직 미정인 상태
        }

        /// <summary>
        /// The cast lets Unity's destroyed-object check skip presenters whose objects are gone. The
        /// method returns null when no registered presenter has that index.
        /// </summary>
        public RectTransform GetItemTransformByModelIndex(int index)
        {
            return _itemPresenters.FirstOrDefault(p => (UnityEngine.Object)p && p.Index == index)?.RectTransform;
        }

        /// <summary>
        /// The cap is written to the field directly, not through MaxStackCount, and
        /// RefreshViewData(true) then rebuilds the view data. A null sequence leaves the grid with
        /// no stacks.
        /// </summary>
        public void SetItemStacks(IEnumerable<ItemStack> itemStacks, int maxStackCount = 0)
        {
            _itemPresenters.Clear();
            _maxStackCount = maxStackCount;

            _itemStacks.Clear();
            if (itemStacks == null) {
                RefreshViewData(true);
                return;
            }

            _itemStacks.AddRange(itemStacks);

            RefreshViewData(true);
        }

        public void ClearItemStacks()
        {
            _itemPresenters.Clear();
            _itemStacks.Clear();

            RefreshViewData(true);
        }

        /// <summary>
        /// After this, ItemCount falls back to the stack count.
        /// </summary>
        public void ClearItemSlots()
        {
            _hasItemSlots = false;
            _itemSlots.Clear();

            RefreshViewData(true);
        }

        public void SetItemSlots(IEnumerable<Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot> itemSlots)
        {
            if (itemSlots == null) {
                ClearItemSlots();
                return;
            }

            _hasItemSlots = true;
            _itemSlots.Clear();
            _itemSlots.AddRange(itemSlots);

            RefreshViewData(true);
        }

        /// <summary>
        /// An EquipmentInventory supplies only its unlocked slots. Otherwise the collection's
        /// ItemSlotSet is used, and an unassigned set clears the slots just as a null argument
        /// does.
        /// </summary>
        public void SetItemSlots(ItemSlotCollection itemSlotCollection)
        {
            if (itemSlotCollection == null) {
                ClearItemSlots();
                return;
            }

            if (itemSlotCollection.Inventory is EquipmentInventory coatingInventory) {
                SetItemSlots(coatingInventory.GetUnlockedItemSlots());
                return;
            }

            var itemSlots = itemSlotCollection.ItemSlotSet ? itemSlotCollection.ItemSlotSet.ItemSlots : null;
            SetItemSlots(itemSlots);
        }

        public void Refresh()
        {
            foreach (var presenter in _itemPresenters) {
                presenter.Refresh();
            }
        }

        internal void ScrollToSelectedIndex()
        {
            // Scrolls to the base class's SelectedIndex over half a second with cubic ease-out.
            _view.ScrollTo(SelectedIndex, 0.5f, Ease.OutCubic);
        }
    }
}
