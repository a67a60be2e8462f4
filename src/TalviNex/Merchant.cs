/*
 * Implements the merchant side of a store deal on top of StoreContracter. Items leave the
 * merchant's inventory only from locations that pass an ownership check. Incoming items are
 * accepted without limit and only announced, and purchase limits are delegated to a
 * PurchaseLimiter. CanGiveAway and GiveAway share that location check, which throws instead of
 * returning false.
 */
using System;
using UnityEngine;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Commerce;

namespace TalviNex
{
    public class Merchant : StoreContracter
    {
        private MerchantItemCatalog _itemCatalog;
        private Inventory _inventory;
        private PurchaseLimiter _purchaseLimiter;

        public override IStoreCatalog Catalog => _itemCatalog;
        public MerchantDialoguePack DialoguePack { get; }
        public Func<Item, bool> Constraint { get; set; }

        public Merchant(
            Inventory inventory,
            MerchantDialoguePack dialoguePack,
            MerchantItemCatalog itemCatalog,
            Wallet wallet,
            Func<Item, bool> constraint,
            PurchaseLimiter purchaseLimiter) : base(wallet)
        {
            _inventory = inventory;
            _itemCatalog = itemCatalog;
            DialoguePack = dialoguePack;
            Constraint = constraint;
            _purchaseLimiter = purchaseLimiter;
        }

        public override bool CanGiveAway(ItemLocation itemLocation, int amount)
        {
            ThrowIfItemLocationIsNotLocatedInInventory(itemLocation);
            // Once ownership is confirmed, the inventory decides whether the whole amount can be
            // removed from that collection.
            return _inventory.CanRemoveFullyAt(itemLocation.ItemCollection, itemLocation.GetItem(), amount);
        }

        public override void GiveAway(ItemLocation itemLocation, int amount)
        {
            ThrowIfItemLocationIsNotLocatedInInventory(itemLocation);
            var itemInfo = itemLocation.CreateItemInfo(amount);
            // Removes the items straight from the location's collection without rechecking the
            // amount; CanGiveAway is where that check happens.
            itemLocation.ItemCollection.RemoveItem(itemInfo);
        }

        public override bool CanEarn(Item item, int amount)
        {
            // 판매하는 품목은 필요에 따라 재생산 할 수 있으므로 제약이 없습니다.
            return true;
        }

        public override void Earn(Item item, int amount)
        {
            // The earned item is not stored anywhere; only a message named after its definition is
            // sent, e.g. a definition named Apple sends Sale_Apple.
            Messager.Send("Sale_" + item.ItemDefinition.name);

            Debug.Log($"[상점] 'Sale_{item.ItemDefinition.name}' 메시지 발송.");
        }

        public override bool IsPurchaseLimited(Price price, Item item, int amount)
        {
            // Inverted so that true means the limiter refuses this purchase.
            return !_purchaseLimiter.CanPurchase(price, item, amount);
        }

        public override void CalculatePurchaseLimit(Price price, Item item, int amount)
        {
            _purchaseLimiter.CalculatePurchaseLimit(price, item, amount);
        }
        public string GetSamplePurchaseLimitInformationString()
        {
            return _purchaseLimiter.GetSamplePurchaseLimitInformationString();
        }

        private void ThrowIfItemLocationIsNotLocatedInInventory(ItemLocation itemLocation)
        {
            // The collection is matched by name in the merchant's inventory, and the stack must
            // also be present in that collection; failing either test throws.
            if (_inventory.GetItemCollection(itemLocation.ItemCollection.Name) == null ||
                itemLocation.ItemCollection.ContainsItemStack(itemLocation.ItemStack) == false)
            {
                throw new ApplicationException("제시된 ItemLocation이 Player가 소유한 인벤토리내에 있지 않습니다.");
            }
        }
    }
}
