/*
 * Edits a saved currency owner's amounts during migration: ModifyCurrencyAmount overwrites the
 * stored amount of a currency ID, while the item-oriented overrides report false, change nothing
 * and return null.
 */
using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.SaveSystem;

namespace TalviNex
{
    public class CurrencyInventoryMigrationProcessor : InventoryMigrationProcessor
    {
        public override bool CheckIfItemIsInInventory(object inventoryData, List<uint> itemIDs, string collectionName = null)
        {
            return false;
        }

        public override void RemoveItemFromInventory(object inventoryData, List<uint> itemIDs, int amount, string collectionName = null)
        {
        }

        public override List<IDAmountSaveData> GetAllItemsInInventory(object inventoryData, string collectionName = null)
        {
            return null;
        }

        /// <summary>
        /// Sets the amount on every entry whose ID equals currencyID, replacing it rather than
        /// adding to it. Data of another type, or an ID that is not present, leaves everything
        /// unchanged.
        /// </summary>
        public void ModifyCurrencyAmount(object inventoryData, uint currencyID, int amount)
        {
            if (inventoryData is CurrencyOwnerSaver.CurrencyOwnerSaveData currencyOwnerSaveData)
            {
                var currencyAmounts = currencyOwnerSaveData.CurrencyAmounts;
                for (var i = 0; i < currencyAmounts.Length; i++)
                {
                    if (currencyAmounts[i].ID.Equals(currencyID))
                        currencyAmounts[i].Amount = amount;
                }
            }
        }
    }
}
