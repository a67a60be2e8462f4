/*
 * Base for processors that read and edit one kind of saved inventory data during migration.
 * GetAppropriateMigrationProcessor maps an inventory type to a new concrete processor. Each
 * processor's overrides cast the untyped save object and call the shared helpers here, which
 * subtract amounts or set an amount in a collection array in place.
 */
using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.SaveSystem;
using UnityEngine;

namespace TalviNex
{
    public abstract class InventoryMigrationProcessor : IDisposable
    {
        public abstract bool CheckIfItemIsInInventory(object inventoryData, List<uint> itemIDs, string collectionName = null);

        public abstract void RemoveItemFromInventory(object inventoryData, List<uint> itemIDs, int amount, string collectionName = null);

        public abstract List<IDAmountSaveData> GetAllItemsInInventory(object inventoryData, string collectionName = null);

        /// <summary>
        /// Returns a fresh instance on each call. An enum value outside the six handled cases
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static InventoryMigrationProcessor GetAppropriateMigrationProcessor(MigrationScript.InventoryType inventoryType)
        {
            switch (inventoryType)
            {
            case MigrationScript.InventoryType.Inventory:
                return new PlayerInventoryMigrationProcessor();
            case MigrationScript.InventoryType.Equipment:
                return new PlayerEquipmentMigrationProcessor();
            case MigrationScript.InventoryType.Store:
                return new StoreInventoryMigrationProcessor();
            case MigrationScript.InventoryType.Storage:
                return new StorageInventoryMigrationProcessor();
            case MigrationScript.InventoryType.Vehicle:
                return new VehicleInventoryMigrationProcessor();
            case MigrationScript.InventoryType.Currency:
                return new CurrencyInventoryMigrationProcessor();
            default:
                throw new ArgumentOutOfRangeException(nameof(inventoryType), inventoryType, null);
            }
        }

        /// <summary>
        /// Takes from the last matching entry and works backward, writing the remainder back
        /// through amount. A negative amount empties every matching stack. For example, with
        /// entries [(7,3),(7,4)] and amount 5, index 1 loses 4, then index 0 loses 1, leaving
        /// amount 0.
        /// </summary>
        protected void RemoveItemInCollection(IDAmountSaveData[] itemCollection, uint itemID, ref int amount, bool removeItemAmount = false)
        {
            while (true)
            {
                if (amount == 0)
                    break;
            
                // When emptied entries keep their ID (removeItemAmount false), the Amount > 0 test
                // skips them. Without that test, the same drained entry would be found again on
                // every pass.
                var index = Array.FindLastIndex(itemCollection, x => x.ID == itemID && (removeItemAmount || x.Amount > 0));
                if (index < 0)
                    break;

                var removedAmount = amount < 0
                    ? itemCollection[index].Amount
                    : Mathf.Min(itemCollection[index].Amount, amount);

                itemCollection[index].Amount -= removedAmount;
                amount -= removedAmount;

                if (removeItemAmount)
                {
                    // Emptied entries get ID 0, so they no longer match the searched ID.
                    if (itemCollection[index].Amount <= 0)
                        itemCollection[index].ID = 0;
                }
            }
        }

        /// <summary>
        /// Only the last entry with the ID gets the new amount. An absent ID is ignored.
        /// </summary>
        protected void SetItemAmountInItemCollection(IDAmountSaveData[] itemCollection, uint itemID, int amount)
        {
            var index = Array.FindLastIndex(itemCollection, x => x.ID == itemID);
            if (index < 0)
                return;
            itemCollection[index].Amount = amount;
        }

        public virtual void Dispose()
        {
        }
    }
}
