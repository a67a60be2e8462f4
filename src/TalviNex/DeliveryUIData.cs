/*
 * Immutable bundle of what a delivery screen needs: the client, delivery data, offering list, user
 * and delivery inventories, the instant flag and an optional result callback.
 */
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using System;

namespace TalviNex
{
    [Obsolete("미리보기 기능이 구현되지 않았기에 레거시 기능을 사용하는 UI를 지원할 수 있도록 남겨졌습니다.")]
    public struct DeliveryUIData : IUIData
    {
        public DeliveryData DeliveryData { get; private set; }
        public ISlotItem[] OfferingList { get; private set; }
        public Inventory UserInventory { get; private set; }
        public Inventory DeliveryInventory { get; private set; }
        public DeliveryClient Client { get; private set; }
        public Action<bool> ResultCallback { get; private set; }
        public bool IsInstantDelivery { get; private set; }

        /// <summary>
        /// A missing user inventory marks viewer mode. DeliveryManager's viewer overloads pass null
        /// for both inventories and true for instant delivery, so their data always reports viewer
        /// mode.
        /// </summary>
        public bool IsViewerData => UserInventory == null;


        public DeliveryUIData(DeliveryClient client, DeliveryData data, ISlotItem[] offeringList, Inventory userInventory, Inventory deliveryInventory, bool isInstantDelivery, Action<bool> resultCallback = null)
        {
            Client = client;
            DeliveryData = data;
            OfferingList = offeringList;
            UserInventory = userInventory;
            DeliveryInventory = deliveryInventory;
            IsInstantDelivery = isInstantDelivery;
            ResultCallback = resultCallback;
        }
    }
}
