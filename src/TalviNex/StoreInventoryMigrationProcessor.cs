/*
 * Reads and edits saved store data that holds several named item collections, where
 * CollectionNames[i] names ItemIDAmountsPerCollection[i]. Each method takes an optional collection
 * name. A null or empty name spans every collection, a known name limits the work to that one
 * collection, and an unknown name yields false, null or no change. Removal subtracts amounts,
 * while ModifyItemAmount overwrites them.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.SaveSystem;

namespace TalviNex
{
    public class StoreInventoryMigrationProcessor : InventoryMigrationProcessor
    {
        public override bool CheckIfItemIsInInventory(object inventoryData, List<uint> itemIDs, string collectionName = null)
        {
            if (!(inventoryData is FixedSizeInventoryAndItemCollectionSaver.CollectionSaveData inventoryAndItemCollectionSaveData))
                return false;

            // No name means every collection is searched.
            if (string.IsNullOrEmpty(collectionName))
            {
                return inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection.SelectMany(x => x.Select(y => y.ID)).Any(itemIDs.Contains);
            }

            // The name is matched exactly, and its index selects the parallel item array.
            var collectionNameIndex = System.Array.FindIndex(inventoryAndItemCollectionSaveData.CollectionNames, x => x.Equals(collectionName));
            if (collectionNameIndex < 0)
                return false;
            
            // Only the named collection is checked.
            return inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection[collectionNameIndex]
                                                     .Select(x => x.ID).Any(itemIDs.Contains);
        }

        public override void RemoveItemFromInventory(object inventoryData, List<uint> itemIDs, int amount, string collectionName = null)
        {
            if (!(inventoryData is FixedSizeInventoryAndItemCollectionSaver.CollectionSaveData inventoryAndItemCollectionSaveData))
                return;

            if (string.IsNullOrEmpty(collectionName))
            {
                // A copy of amount serves as the shared budget across collections, so amount
                // itself stays unchanged for the removeItemAmount flag below.
                var removedAmount = amount;
                // Collections are drained from first to last, unlike in the storage processor.
                for (var collectionIndex = 0; collectionIndex < inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection.Length; collectionIndex++)
                {
                    foreach (var itemID in itemIDs)
                    {
                        RemoveItemInCollection(inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection[collectionIndex],
                            itemID,
                            ref removedAmount,
                            amount < 0);
                        if (removedAmount == 0)
                            break;
                    }
                    if (removedAmount == 0)
                        break;
                }
            }
            else
            {
                var collectionNameIndex = System.Array.FindIndex(inventoryAndItemCollectionSaveData.CollectionNames, x => x.Equals(collectionName));
                if (collectionNameIndex >= 0)
                {
                    foreach (var itemID in itemIDs)
                    {
                        RemoveItemInCollection(inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection[collectionNameIndex],
                            itemID,
                            ref amount,
                            amount < 0);
                        if (amount == 0)
                            break;
                    }
                }
            }
        }

        public override List<IDAmountSaveData> GetAllItemsInInventory(object inventoryData, string collectionName = null)
        {
            if (!(inventoryData is FixedSizeInventoryAndItemCollectionSaver.CollectionSaveData inventoryAndItemCollectionSaveData))
                return null;

            if (string.IsNullOrEmpty(collectionName))
            {
                return inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection.SelectMany(x => x).ToList();
            }
            
            var collectionNameIndex = System.Array.FindIndex(inventoryAndItemCollectionSaveData.CollectionNames, x => x.Equals(collectionName));
            // An unknown name returns null, not an empty list.
            if (collectionNameIndex < 0)
                return null;

            // Copies that collection's entries into a new list.
            return inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection[collectionNameIndex].Select(x => x).ToList();
        }

        /// <summary>
        /// Sets the absolute amount on the last entry of each listed ID, in every collection or
        /// only in the named one. IDs that are not present are skipped, and nothing is removed.
        /// </summary>
        public void ModifyItemAmount(object inventoryData, List<uint> itemIDs, int amount, string collectionName = null)
        {
            if (!(inventoryData is FixedSizeInventoryAndItemCollectionSaver.CollectionSaveData inventoryAndItemCollectionSaveData))
                return;
            
            if (string.IsNullOrEmpty(collectionName))
            {
                for (var collectionIndex = 0; collectionIndex < inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection.Length; collectionIndex++)
                {
                    foreach (var itemID in itemIDs)
                    {
                        SetItemAmountInItemCollection(inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection[collectionIndex],
                            itemID,
                            amount);
                    }
                }
            }
            else
            {
                // An unknown name leaves the data unchanged.
                var collectionNameIndex = System.Array.FindIndex(inventoryAndItemCollectionSaveData.CollectionNames, x => x.Equals(collectionName));
                if (collectionNameIndex >= 0)
                {
                    var itemCollection = inventoryAndItemCollectionSaveData.ItemIDAmountsPerCollection[collectionNameIndex];
                    foreach (var itemID in itemIDs)
                    {
                        SetItemAmountInItemCollection(itemCollection, itemID, amount);
                    }
                }
            }
        }
    }
}
