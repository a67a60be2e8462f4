/*
 * Reads and changes the amount of an item held at an ItemLocation inside one Opsive Inventory. Add
 * and remove check first and return false when a check fails. GetStock is the shared reading step,
 * and RemoveStock uses it before removing anything.
 */
using UnityEngine;

namespace TalviNex
{
    public class InventoryStockHandler
    {
        Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory _inventory;

        public InventoryStockHandler(Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory inventory)
        {
            _inventory = inventory;
        }

        /// <summary>
        /// Returns 0 both when the inventory has no info for the location and when that info holds
        /// no item, so an empty slot and a missing one read alike.
        /// </summary>
        public int GetStock(ItemLocation location)
        {
            var nullableItemInfo = _inventory.GetItemInfo(location);

            if (nullableItemInfo == null)
            {
                return 0;
            }

            var itemInfo = (Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo)nullableItemInfo;

            if (itemInfo.Item == null)
            {
                return 0;
            }

            return itemInfo.Amount;
        }

        /// <summary>
        /// Adds only when CanAddFullyAt confirms the whole amount fits in the location's
        /// collection; a partial add is never attempted.
        /// </summary>
        public bool AddStock(ItemLocation location, int amount)
        {
            var targetItem = location.GetItem();

            //일단 공간이 충분한지 확인한다.
            if (!_inventory.CanAddFullyAt(location.ItemCollection, targetItem, amount))
            {
                return false;
            }

            var itemInfoToAdd = location.CreateItemInfo(amount);

            _inventory.AddItem(itemInfoToAdd, itemInfoToAdd.ItemStack);

            return true;
        }

        /// <summary>
        /// Checks GetStock first, so asking to remove 5 when 3 are held logs an error and returns
        /// false without touching the collection. If the collection then removes fewer than asked,
        /// the shortfall is logged and false is returned, but what was removed stays removed.
        /// </summary>
        public bool RemoveStock(ItemLocation location, int amount)
        {
            var current = GetStock(location);

            if (current < amount)
            {
                Debug.LogError($"주어진 Location에 {current}개 존재하지만 {amount}개를 제거하라는, 수행할 수 없는 명령을 입력 받았습니다.");
                return false;
            }

            var itemInfo = location.CreateItemInfo(amount);
            var result = itemInfo.ItemCollection.RemoveItem(itemInfo);

            if (result.Amount != amount)
            {
                Debug.LogError($"{nameof(RemoveStock)} 명령을 수행하였으나, {amount - result.Amount} 개는 제거할 수 없었습니다.");
            }

            return result.Amount == amount;
        }

        /// <summary>
        /// Removes the whole item info the location currently holds; a location with no info is
        /// left as is.
        /// </summary>
        public void ClearStock(ItemLocation location)
        {
            var nullableItemInfo = location.GetItemInfo();

            if (nullableItemInfo == null)
            {
                return;
            }

            location.ItemCollection.RemoveItem(nullableItemInfo.Value);
        }
    }
}
