/*
 * Player side of a store trade, backed by one inventory and one of its item collections, with
 * prices from a PlayerItemCatalog and currency handled through the inherited Wallet. When selling,
 * it confirms and removes amounts from stacks that must lie in its own collection. When buying, it
 * checks for room, adds the item, restores full durability for brewing pots and broadcasts a
 * purchase message.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;
using TalviNex.NewBrewing.PotData;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;

namespace TalviNex.Commerce
{
    /// <summary>
    /// 상점과 거래하는 주체입니다.
    /// </summary>
    public class Player : StoreContracter
    {
        private readonly Inventory _inventory;
        private readonly ItemCollection _itemCollection;
        private PlayerItemCatalog _itemCatalog;

        public override IStoreCatalog Catalog => _itemCatalog;
        public ItemCollection ItemCollection => _itemCollection;

        public Player(Inventory inventory, ItemCollection itemCollection, PlayerItemCatalog itemCatalog, Wallet wallet)
            : base(wallet)
        {
            _inventory = inventory;
            _itemCollection = itemCollection;
            _itemCatalog = itemCatalog;
        }
        
        public override bool CanGiveAway(ItemLocation itemLocation, int amount)
        {
            // Throws instead of returning false when the location lies outside this collection;
            // GeneralTransaction catches the exception and reports Unknown.
            ThrowIfItemLocationIsNotLocatedInInventory(itemLocation);
            // 제시한 위치에 충분한 개체가 있는지 확인합니다.
            var itemInfoResult = itemLocation.GetItemInfo();
            if (itemInfoResult == null) return false;
            return itemInfoResult.Value.Amount >= amount;
        }

        public override void GiveAway(ItemLocation itemLocation, int amount)
        {
            ThrowIfItemLocationIsNotLocatedInInventory(itemLocation);
            // Builds an ItemInfo for only the traded amount from the given stack, so just that
            // many are removed, not the whole stack.
            var itemInfo = itemLocation.CreateItemInfo(amount);
            _itemCollection.RemoveItem(itemInfo);
        }

        public override bool CanEarn(Item item, int amount)
        {
            // Partial fits are refused: the collection must be able to take the full amount.
            if (!_inventory.CanAddFullyAt(_itemCollection, item, amount)) return false;

            return true;
        }

        public override void Earn(Item item, int amount)
        {
            InventoryUtility.AddItem(_inventory, new ItemInfo(item, amount));

            // 구입한 물건이 포트일 시 포트의 내구성 초기화
            string itemid = item.ItemDefinition.name;
            var table = ContentDatabaseHandler.GetTable<WorkbenchTableAsset>();
            // Items whose workbench stats are pot stats count as pots. Items without a workbench
            // entry skip the durability reset.
            if (table.TryGetStats(itemid, out WorkbenchInfoArgs args) && args.BaseStats is PotWorkbenchStatsData)
            {
                BrewingPotDataHandler.SetCurrentDurability(itemid, BrewingPotDataHandler.MaxDurability);
            }

            // The message name is "Purchase_" plus the item definition name, e.g. "Purchase_Herb"
            // for a definition named Herb.
            GameplayIngredients.Messager.Send("Purchase_" + item.ItemDefinition.name);
            Debug.Log($"[상점] \'Purchase_{ item.ItemDefinition.name }\' 메시지 발송.");
        }
        
        private void ThrowIfItemLocationIsNotLocatedInInventory(ItemLocation itemLocation)
        {
            // Both the collection and the stack must match, so a stack from another collection, or
            // one no longer in this collection, fails.
            if (_itemCollection.Equals(itemLocation.ItemCollection) &&
                _itemCollection.ContainsItemStack(itemLocation.ItemStack))
                return;
            throw new System.ApplicationException("제시된 ItemLocation이 Player가 소유한 인벤토리내에 있지 않습니다.");
        }
    }
}
