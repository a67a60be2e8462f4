/*
 * Binds one purchasable item to a UI slot. Setup stores the item info and the database and hooks
 * the input element's select, submit and cancel events, which are raised again as OnFocused,
 * OnSelected and OnCanceled carrying this slot. Release undoes all of it: it unhooks the input,
 * resets the outward events to empty delegates and clears the view, the item info and the
 * database. RefreshView pulls name, stock and price for display and does nothing until Setup has
 * supplied an item and a database.
 */
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex
{
    class ItemSlot : MonoBehaviour
    {
        /// <summary>
        /// The events start as empty delegates, and Release resets them the same way, which drops
        /// every subscriber a panel added.
        /// </summary>
        public event Action<ItemSlot> OnFocused = (e) => { };
        public event Action<ItemSlot> OnSelected = (e) => { };
        public event Action OnCanceled = () => { };

        [SerializeField] ItemSlotView _itemSlotView;
        [SerializeField] SelectableUiElementWithMove _itemSlotInputInteraction;

        /// <summary>
        /// 불러올 아이템의 정보.
        /// </summary>
        ItemInfo ItemInfo { get; set; }


        /// <summary>
        /// 불러올 아이템을 반환하는 역할.
        /// </summary>
        public Opsive.UltimateInventorySystem.Core.Item AllocatedItem => ItemInfo.Item;

        /// <summary>
        /// Stock is looked up live in the store database for the slot's location rather than
        /// stored, and an invalid location reads as 0.
        /// </summary>
        public int AllocatedItemAmount
        {
            get
            {
                if (!ItemLocation.IsValid())
                {
                    return 0;
                }

                return _storeItemDataBase.GetStock(MerchandisePattern.UserCanPurchase, ItemLocation); 
            }
        }
        /// <summary>
        /// Built again from the item info on every read; after Release it comes from a default
        /// ItemInfo.
        /// </summary>
        public ItemLocation ItemLocation => new(ItemInfo.ItemCollection, ItemInfo.ItemStack);

        /// <summary>
        /// A slot is empty when its item info holds no item, which is its state right after
        /// Release.
        /// </summary>
        public bool IsEmpty => AllocatedItem == null;

        IStoreItemDataBase _storeItemDataBase;

        /// <summary>
        /// Each listener is removed before it is added, so calling Setup twice on the same slot
        /// leaves one listener per event.
        /// </summary>
        public void Setup(ItemInfo itemInfo, IStoreItemDataBase storeItemDataBase)
        {
            _storeItemDataBase = storeItemDataBase;

            _itemSlotView.ResetView();
            ItemInfo = itemInfo;

            // 이벤트에 대한 액션을 호출 가능 상태로 만들고.
            _itemSlotInputInteraction.SelectEvent.RemoveListener(Callback_OnSlotGotFocus);
            _itemSlotInputInteraction.SelectEvent.AddListener(Callback_OnSlotGotFocus);

            _itemSlotInputInteraction.SubmitEvent.RemoveListener(Callback_OnSlotSubmit);
            _itemSlotInputInteraction.SubmitEvent.AddListener(Callback_OnSlotSubmit);

            _itemSlotInputInteraction.CancelEvent.RemoveListener(Callback_OnSlotCancel);
            _itemSlotInputInteraction.CancelEvent.AddListener(Callback_OnSlotCancel);
        }

        /// <summary>
        /// The purchase panel calls Release before Setup when it reuses a slot, then subscribes its
        /// own handlers again.
        /// </summary>
        public void Release()
        {
            // 이벤트에 대한 액션을 호출 불가능 상태로 만들고.
            _itemSlotInputInteraction.SelectEvent.RemoveListener(Callback_OnSlotGotFocus);
            OnFocused = (e) => { };

            _itemSlotInputInteraction.SubmitEvent.RemoveListener(Callback_OnSlotSubmit);
            OnSelected = (e) => { };

            _itemSlotInputInteraction.CancelEvent.RemoveListener(Callback_OnSlotCancel);
            OnCanceled = () => { };

            // 내가 맡고있던 뷰의 정보를 지워주고.
            _itemSlotView.ResetView();

            ItemInfo = default;
            _storeItemDataBase = null;
        }

        /// <summary>
        /// Needs both an item and a database, so a released slot keeps its cleared view.
        /// </summary>
        public void RefreshView()
        {
            if (IsEmpty || _storeItemDataBase == null)
            {
                return;
            }

            _itemSlotView.Item = AllocatedItem;
            SettingLocalizedName();
            _itemSlotView.Stock = AllocatedItemAmount;
            _itemSlotView.Price = _storeItemDataBase.GetPrice(MerchandisePattern.UserCanPurchase, AllocatedItem);
        }

        void SettingLocalizedName()
        {
            if (IsEmpty)
            {
                return;
            }

            _itemSlotView.Name = TalviNex.Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(AllocatedItem);
        }

        void Callback_OnSlotGotFocus()
        {
            OnFocused?.Invoke(this);
        }

        void Callback_OnSlotSubmit()
        {
            OnSelected?.Invoke(this);
        }

        void Callback_OnSlotCancel()
        {
            OnCanceled?.Invoke();
        }
    }
}
