/*
 * Treats a fixed-size item collection as locked while it holds zero or fewer stacks.
 */
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex
{
    public static class MultipleItemCollectionUtility
    {
        public static bool IsItemCollectionLocked(Inventory inventory, int index)
        {
            // The collection at index is cast directly; a collection of another type throws
            // InvalidCastException.
            return IsItemCollectionLocked((FixedSizeItemCollection)inventory.GetItemCollection(index));
        }

        public static bool IsItemCollectionLocked(FixedSizeItemCollection itemCollection)
        {
            // 왕이 해금해주시기 전까지는 슬롯을 0개 보유하고 있음
            return itemCollection.NumberOfStacks <= 0;
        }
    }
}
