using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The stack-level half of the inventory utility: how much of an item a collection can
    /// still take, and the stack size a fixed-size collection allows.
    /// </summary>
    public static partial class InventoryUtility
    {
        /// <summary>
        /// How many of the item the collection can take, up to the amount asked. A fixed-size collection takes what
        /// fits on its stacks of the same item and on its empty stacks.
        /// </summary>
        private static int CalculateCount(ItemCollection itemCollection, ItemInfo itemInfo)
        {
            if (itemCollection == null || itemInfo.Item == null || itemInfo.Amount <= 0)
                return 0;

            if (!TryGetMaxStackSize(itemCollection, itemInfo.Item.ItemDefinition, out var maxStackSize))
                return Mathf.Min(itemInfo.Amount, itemCollection.CanAddItem(itemInfo)?.Amount ?? 0);

            var room = 0;
            foreach (var stack in itemCollection.GetAllItemStacks())
            {
                if (stack == null || stack.Item == null || stack.Amount <= 0)
                    room += maxStackSize;
                else if (stack.Item.ID == itemInfo.Item.ID)
                    room += Mathf.Max(0, maxStackSize - stack.Amount);

                if (room >= itemInfo.Amount)
                    return itemInfo.Amount;
            }

            return room;
        }

        /// <summary>
        /// The most of an item one stack of a fixed-size collection holds, from the stack size restriction of its
        /// inventory. False for other collections, which have no such limit.
        /// </summary>
        public static bool TryGetMaxStackSize(ItemCollection itemCollection, ItemDefinition itemDefinition, out int maxStackSize)
        {
            maxStackSize = 0;
            if (!(itemCollection is FixedSizeItemCollection) || !(itemCollection.Inventory is Inventory inventory) || !inventory)
                return false;

            var restriction = inventory.ItemRestrictions.OfType<FixedSizeItemCollectionStackSizeRestrictionBase>().FirstOrDefault();
            if (restriction == null)
                return false;

            maxStackSize = restriction.GetMaxStackSize(itemDefinition);
            return true;
        }
    }
}
