/*
 * Inventory helpers that check an ItemLocation against an inventory's collections, and ask whether
 * an item amount can be added or removed in full. They match collections and stacks by equality,
 * and return false or null when nothing matches instead of throwing.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex
{
    public static class ItemLocationExtension
    {
        /// <summary>
        /// A location passes when one of the inventory's collections equals its collection and
        /// either its stack is null or that collection holds an equal stack.
        /// </summary>
        public static bool IsLocationValid(this Inventory inventory, ItemLocation location)
        {
            foreach (var itemCollection in inventory.ItemCollectionsReadOnly)
            {
                if (itemCollection.Equals(location.ItemCollection))
                {
                    var isValidCollection = false;
                    if (location.ItemStack != null)
                        foreach (var itemStack in itemCollection.GetAllItemStacks())
                        {
                            if (itemStack.Equals(location.ItemStack))
                            {
                                isValidCollection = true;
                                break;
                            }
                        }
                    else isValidCollection = true;
                    if (isValidCollection) return true;
                }
            }
            return false;
        }

        public static ItemInfo? GetItemInfo(this Inventory inventory, ItemLocation location)
        {
            // Looks the collection up by name and purpose, so the match rests on those two values
            // rather than on the collection object.
            var itemCollectionID = new ItemCollectionID(location.ItemCollection.Name, location.ItemCollection.Purpose);
            var itemCollection = inventory.GetItemCollection(itemCollectionID);
            if (itemCollection == null) return null;

            foreach (var itemStack in itemCollection.GetAllItemStacks())
            {
                var targetLocation = new ItemLocation(itemCollection, itemStack);
                // Compares whole locations, and the returned ItemInfo carries the stack's full
                // current amount.
                if (targetLocation.Equals(location))
                    return new ItemInfo(itemStack.ItemAmount, itemCollection, itemStack);
            }
            return null;
        }
        
        public static bool HasItemAt(this Inventory inventory, ItemLocation location, Item item)
        {
            var itemInfo = inventory.GetItemInfo(location);
            if (itemInfo == null) return false;
            if (itemInfo.Value.Item == null) return false;
            // Similar items count as a match, as the library's SimilarTo decides.
            if (!itemInfo.Value.Item.SimilarTo(item)) return false;
            
            return true;
        }

        public static bool CanAddFullyAt(this Inventory inventory, ItemCollection itemCollection, Item item, int amount)
        {
            // Inventory is not required to find specific ItemCollection, almost not anything, but makes compile warning.
            var itemInfo = new ItemInfo(new ItemAmount(item, amount), itemCollection);
            var currentAmount = InventoryUtility.CanAddItem(null, itemInfo, itemCollection);
            // For example, asking for 10 when only 6 fit returns false.
            if (currentAmount < amount) return false;

            return true;
        }

        public static bool CanRemoveFullyAt(this Inventory inventory, ItemCollection itemCollection, Item item, int amount)
        {
            var itemInfo = new ItemInfo(new ItemAmount(item, amount), itemCollection);
            var result = inventory.CanRemoveItem(itemInfo);
            if (result == null) return false;
            // A null result, or any amount other than the requested one (such as 4 of 5), returns
            // false.
            if (amount != result.Value.Amount) return false;

            return true;
        }
    }
}
