/*
 * Edits a PropDataInventory's item dictionary as a disposable scope. The constructor calls
 * OnAfterDeserialize before any edit, and Dispose calls OnBeforeSerialize after them, so edits
 * should happen inside a using block. Every edit ignores IDs that are not in the dictionary.
 */
using System;
using UnityEngine;


namespace TalviNex.GridBuildingSystem
{
    public class PropDataInventoryMigrationContext : IDisposable
    {
        public PropDataInventory Target { get; private set; }

        public PropDataInventoryMigrationContext(PropDataInventory target)
        {
            Target = target;
            Target.OnAfterDeserialize();
        }

        public void ReplaceID(string from, string to)
        {
            var dict = Target._itemDictionary;
            if (!dict.TryGetValue(from, out var item))
            {
                return;
            }

            // The item's own id is changed and the entry is re-keyed. If `to` already exists, that
            // entry is overwritten by this item.
            item._id = to;
            dict.Remove(from);
            dict[to] = item;
        }

        public void AddAmount(string gridBuildingAssetID, int amount)
        {
            if(!Target._itemDictionary.TryGetValue(gridBuildingAssetID, out var item))
            {
                return;
            }

            // Lowers the used count, clamped to the range 0 to _totalAmount. Example with a total
            // of 5 and 4 uses: an amount of 2 leaves 2 uses, and an amount of 10 leaves 0. A
            // negative amount raises uses, up to the total.
            item._amountOfUses = Mathf.Clamp(item._amountOfUses - amount, 0, item._totalAmount);
        }

        public void Remove(string gridBuildingAssetID)
        {
            // A null or empty ID is ignored, as is an ID not in the dictionary.
            if (string.IsNullOrEmpty(gridBuildingAssetID) || Target._itemDictionary.ContainsKey(gridBuildingAssetID) == false)
            {
                return;
            }

            Target._itemDictionary.Remove(gridBuildingAssetID);
        }

        public void Dispose()
        {
            Target.OnBeforeSerialize();
        }
    }
}
