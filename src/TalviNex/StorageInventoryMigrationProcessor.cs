/*
 * Reads and edits saved storage-box data across all of its item collections. For lookup, removal
 * and listing, those collections are treated as one pool.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.SaveSystem;

namespace TalviNex
{
    public class StorageInventoryMigrationProcessor : InventoryMigrationProcessor
    {
        public override bool CheckIfItemIsInInventory(object inventoryData, List<uint> itemIDs, string collectionName = null)
        {
            if (!(inventoryData is ItemStorageBoxSaver.InventorySaveData inventorySaveData))
                return false;

            // Flattens every collection's IDs, so a match in any collection returns true.
            return inventorySaveData.ItemIDAmountsPerCollection.SelectMany(x => x.Select(y => y.ID))
                                    .Any(itemIDs.Contains);
        }

        public override void RemoveItemFromInventory(object inventoryData, List<uint> itemIDs, int amount, string collectionName = null)
        {
            if (!(inventoryData is ItemStorageBoxSaver.InventorySaveData inventorySaveData))
                return;

            // One remaining amount is shared by all collections and IDs. The loops stop once it
            // reaches 0, while a negative amount keeps them going to clear every match.
            var removeAmount = amount;
            // Collections are drained from the last one toward the first.
            for (var itemCollectionIndex = inventorySaveData.ItemIDAmountsPerCollection.Length - 1; itemCollectionIndex >= 0; itemCollectionIndex--)
            {
                foreach (var itemID in itemIDs)
                {
                    RemoveItemInCollection(inventorySaveData.ItemIDAmountsPerCollection[itemCollectionIndex], itemID, ref removeAmount, true);
                    if (removeAmount == 0)
                        break;
                }
                if (removeAmount == 0)
                    break;
            }
        }

        public override List<IDAmountSaveData> GetAllItemsInInventory(object inventoryData, string collectionName = null)
        {
            if (!(inventoryData is ItemStorageBoxSaver.InventorySaveData inventorySaveData))
                return null;

            // Returns all entries of all collections in order, including empty ones.
            return inventorySaveData.ItemIDAmountsPerCollection.SelectMany(x => x).ToList();
        }
    }
}
