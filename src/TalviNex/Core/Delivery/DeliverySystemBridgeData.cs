/*
 * Carries one delivery request to the adapter: the requesting client, the delivery data and item
 * list, the instant-delivery flag, and the inventory held as StashingInventory.
 */
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.NewDelivery.Shared.Models;

namespace TalviNex.Core.Delivery
{
    /// <summary>
    /// 어댑터 클래스에 넘길 데이터입니다.
    /// </summary>
    public class DeliverySystemBridgeData : NewDeliverySystemBridgeData
    {
        public DeliveryClient Client { get; set; }
        public DeliveryData OfferData { get; set; }
        public ISlotItem[] OfferingList { get; set; }
        public bool IsInstantDelivery { get; set; }
        public Inventory StashingInventory { get; set; }
    }
}
