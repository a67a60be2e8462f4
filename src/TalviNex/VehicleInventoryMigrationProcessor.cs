/*
 * Reads a boxed nullable InventorySaver.InventorySaveData passed in as object and works across all
 * of its item collections: it checks whether any given item ID is present, removes an amount
 * spread over several IDs, and lists every ID and amount entry. Each method casts the same way and
 * returns early on null. The collectionName parameter is not read by any of the three methods.
 */
namespace TalviNex
{
    using Opsive.UltimateInventorySystem.SaveSystem;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Obsolete("이것 대신 PlayerEquipmentMigrationProcessor를 사용하세요.")]
    public class VehicleInventoryMigrationProcessor : InventoryMigrationProcessor
    {
        public override bool CheckIfItemIsInInventory(object inventoryData, List<uint> itemIDs, string collectionName = null)
        {
            // Unboxing to the nullable struct yields null for a null argument, but throws
            // InvalidCastException if the object holds some other type.
            var inventory = (InventorySaver.InventorySaveData?)inventoryData;

            if (inventory == null)
            {
                return false;
            }

            // Flattens every collection's entries to their IDs and returns true on the first ID
            // found in itemIDs.
            return inventory.Value.ItemIDAmountsPerCollection.SelectMany(x => x.Select(y => y.ID)).Any(itemIDs.Contains);
        }

        public override void RemoveItemFromInventory(object inventoryData, List<uint> itemIDs, int amount, string collectionName = null)
        {
            var inventory = (InventorySaver.InventorySaveData?)inventoryData;

            if (inventory == null)
            {
                return;
            }

            // Passed by ref so that the count of what is still to remove carries over between item
            // IDs and collections.
            var remainingAmount = amount;

            // Collections are visited from the last to the first, and both loops stop as soon as
            // remainingAmount reaches zero.
            for (int i = inventory.Value.ItemIDAmountsPerCollection.Length - 1; i >= 0; --i)
            {
                foreach (var itemID in itemIDs)
                {
                    RemoveItemInCollection(inventory.Value.ItemIDAmountsPerCollection[i], itemID, ref remainingAmount, true);

                    if (remainingAmount == 0)
                    {
                        break;
                    }
                }

                if (remainingAmount == 0)
                {
                    break;
                }
            }
        }

        public override List<IDAmountSaveData> GetAllItemsInInventory(object inventoryData, string collectionName = null)
        {
            var inventory = (InventorySaver.InventorySaveData?)inventoryData;

            if (inventory == null)
            {
                return null;
            }

            // Concatenates every collection's entries into one list without merging them, so an ID
            // held in two collections appears twice.
            return inventory.Value.ItemIDAmountsPerCollection.SelectMany(x => x).ToList();
        }
    }
}
