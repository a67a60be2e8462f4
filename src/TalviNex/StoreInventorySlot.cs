/*
 * Wraps one slot in the sell grid. It holds the item info it displays, forwards its selection
 * trigger's select, submit and cancel events as OnFocused, OnSelected and OnCanceled, and renders
 * icon, name and stock from the store database. A caller first calls Setup with item info and a
 * database, then subscribes to the events; Release and MakeEmpty drop the item, the database and
 * every subscriber. The lock, darken and cursor methods change only the slot's look and whether
 * its trigger is enabled.
 */
using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.UI.Views.Inventory;
using Opsive.UltimateInventorySystem.UI.Views.Inventory.ItemViews;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.UI;
using Item = Opsive.UltimateInventorySystem.Core.Item;


namespace TalviNex
{
    public class StoreInventorySlot : MonoBehaviour
    {
        [SerializeField] private InventoryItemSlotView _slotView;

        [SerializeField] private SelectableUiElement _selectionTrigger;

        [SerializeField] private Image _icon;

        [SerializeField] private Material _defaultColorMtr;
        [SerializeField] private Material _solidColorMtr;

        [SerializeField] private GameObject _lockImageObject;

        /// <summary>
        /// Each event starts with a no-op handler, so the private forwarders can invoke it without
        /// a null check; RemoveAllEvents restores the same no-op state.
        /// </summary>
        public event Action<StoreInventorySlot> OnFocused = e => { };
        public event Action<StoreInventorySlot> OnSelected = e => { };
        public event Action OnCanceled = () => { };

        public Item AllocatedItem => _itemInfo.Item;

        /// <summary>
        /// Built anew on each read from the current item info's collection and stack.
        /// </summary>
        public ItemLocation ItemLocation => new ItemLocation(_itemInfo.ItemCollection, _itemInfo.ItemStack);

        /// <summary>
        /// A default ItemInfo, as Release leaves it, counts as empty.
        /// </summary>
        public bool IsEmptySlot => _itemInfo.Item == null;

        ItemInfo _itemInfo;
        private IStoreItemDataBase _itemDataBase;

        /// <summary>
        /// Listeners are removed before being added, so repeated Setup calls keep exactly one of
        /// each on the trigger. Setup also clears darkening and cursor selection, but leaves the
        /// lock state as it was.
        /// </summary>
        public void Setup(ItemInfo itemInfo, IStoreItemDataBase itemDataBase)
        {
            _itemDataBase = itemDataBase;
            _itemInfo = itemInfo;

            _selectionTrigger.SelectEvent.RemoveListener(OnSlotFocused);
            _selectionTrigger.SelectEvent.AddListener(OnSlotFocused);

            _selectionTrigger.SubmitEvent.RemoveListener(OnSlotSelected);
            _selectionTrigger.SubmitEvent.AddListener(OnSlotSelected);

            _selectionTrigger.CancelEvent.RemoveListener(OnSlotCanceled);
            _selectionTrigger.CancelEvent.AddListener(OnSlotCanceled);

            MakeDarken(false);
            MakeCursorSelected(false);
        }

        /// <summary>
        /// Clears the item and database and drops all external subscribers; the trigger listeners
        /// stay attached.
        /// </summary>
        public void Release()
        {
            _itemDataBase = null;
            _itemInfo = default;
            RemoveAllEvents();
        }

        public void MakeEmpty()
        {
            Release();

            MakeLock(false);
        }

        /// <summary>
        /// Locking disables the selection trigger component and shows the lock image; unlocking
        /// reverses both.
        /// </summary>
        public void MakeLock(bool @lock)
        {
            _selectionTrigger.enabled = !@lock;
            _lockImageObject.SetActive(@lock);
        }

        public void MakeDarken(bool enable)
        {
            _icon.material = enable ? _solidColorMtr : _defaultColorMtr;
        }

        public void ForceCursorVisible(bool visible)
        {
            _slotView.SetVisibility(InventoryItemSlotView.UiElement.Cursor, visible);
        }

        /// <summary>
        /// Selected uses the slot-arrange cursor mode; otherwise the normal mode.
        /// </summary>
        public void MakeCursorSelected(bool enable)
        {
            if (enable) _slotView.SetCursorMode(InventoryUI.InventoryControlMode.SlotArrangeMode);
            else _slotView.SetCursorMode(InventoryUI.InventoryControlMode.NormalMode);
        }

        private void RemoveAllEvents()
        {
            OnFocused = e => { };
            OnSelected = e => { };
            OnCanceled = () => { };
        }

        /// <summary>
        /// An empty slot hides its icon and clears the count and category icon, leaving the name as
        /// it was. A filled slot reads its stock from the database for its ItemLocation under
        /// UserCanSell, so Setup must have supplied a database.
        /// </summary>
        public void RefreshView()
        {
            if (IsEmptySlot)
            {
                _slotView.SetItemIcon(null);
                _slotView.SetItemStackCount(0);
                _slotView.SetVisibility(InventoryItemSlotView.UiElement.Icon, false);
                _slotView.SetItemCategoryIcon(null);
                return;
            }

            var itemDefinition = _itemInfo.Item;

            _slotView.SetItemName(InventoryPredefinedRule.Default.GetItemName(itemDefinition));
            _slotView.SetItemIcon(InventoryPredefinedRule.Default.GetItemIcon(itemDefinition));
            _slotView.SetItemCategoryIcon(InventoryPredefinedRule.Default.GetItemCategoryIcon(itemDefinition));

            var stockCount = _itemDataBase.GetStock(MerchandisePattern.UserCanSell, ItemLocation);
            _slotView.SetItemStackCount(stockCount);
        }

        private void OnSlotFocused()
        {
            OnFocused(this);
        }

        private void OnSlotSelected()
        {
            OnSelected(this);
        }

        private void OnSlotCanceled()
        {
            OnCanceled();
        }
    }
}
