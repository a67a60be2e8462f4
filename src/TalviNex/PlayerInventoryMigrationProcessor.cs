/*
 * Reads and edits saved fixed-size player inventory data, using only the first item collection and
 * its recorded size. Any other data type makes each method return false, null or 0, or do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.SaveSystem;
using TalviNex.Save;

namespace TalviNex
{
    public class PlayerInventoryMigrationProcessor : InventoryMigrationProcessor
    {
        public override bool CheckIfItemIsInInventory(object inventoryData, List<uint> itemIDs, string collectionName = null)
        {
            if (!(inventoryData is FixedSizeInventorySaver.InventorySaveData inventorySaveData))
                return false;

            // Matches on ID alone, so an entry with a listed ID and amount 0 still counts.
            return inventorySaveData.ItemIDAmountsPerCollection[0].Select(x => x.ID).Any(itemIDs.Contains);
        }

        public override void RemoveItemFromInventory(object inventoryData, List<uint> itemIDs, int amount, string collectionName = null)
        {
            if (!(inventoryData is FixedSizeInventorySaver.InventorySaveData inventorySaveData))
                return;
            
            var itemCollection = inventorySaveData.ItemIDAmountsPerCollection[0];

            foreach (var itemID in itemIDs)
            {
                // The remaining amount carries over to the next ID, and emptied entries get ID 0.
                RemoveItemInCollection(itemCollection, itemID, ref amount, true);
                if (amount == 0)
                    break;
            }
        }

        public override List<IDAmountSaveData> GetAllItemsInInventory(object inventoryData, string collectionName = null)
        {
            if (!(inventoryData is FixedSizeInventorySaver.InventorySaveData inventorySaveData))
                return null;
            
            // Copies the entries, including those with ID 0, into a new list.
            return inventorySaveData.ItemIDAmountsPerCollection[0].ToList();
        }

        public int GetInventorySize(object inventoryData)
        {
            if (inventoryData is FixedSizeInventorySaver.InventorySaveData inventorySaveData)
                return inventorySaveData.itemCollectionSizes[0];
            return 0;
        }

        public void ModifyInventorySize(object inventoryData, int size)
        {
            // Changes only the recorded size; the entries array is left as it is.
            if (inventoryData is FixedSizeInventorySaver.InventorySaveData inventorySaveData)
                inventorySaveData.itemCollectionSizes[0] = size;
        }
    }
}
