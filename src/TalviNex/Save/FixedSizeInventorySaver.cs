/*
 * Saves and restores an inventory slot by slot, so that fixed-size collections keep each item in
 * its position. Serializing walks every collection, recording its stack count and an ID/amount
 * pair per stack index. It also hands every stored item ID to the item saver under FullKey.
 * Loading walks the collections in index order, up to the smaller of the saved and current counts.
 * It resizes each fixed-size collection to its saved size and puts each saved item back at its
 * original index. Other collections simply receive the items in order.
 */
using System;
using System.Collections.Generic;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.SaveSystem;

namespace TalviNex.Save
{
    /// <summary>
    /// Saves an inventory of fixed-size collections slot by slot: each collection's size and, for every slot, the
    /// item ID and amount (ID 0 for an empty slot), so items come back in the slots they were in.
    /// </summary>
    public class FixedSizeInventorySaver : InventorySaver
    {
        [Serializable]
        public new struct InventorySaveData
        {
            public IDAmountSaveData[][] ItemIDAmountsPerCollection;
            /// <summary>
            /// Parallel to ItemIDAmountsPerCollection: entry i is the slot count of collection i.
            /// </summary>
            public int[] itemCollectionSizes;
        }

        public void SetKey(string key) => m_Key = key;

        public override Serialization SerializeSaveData()
        {
            // With no inventory bound, null is returned and nothing is saved for this key.
            if (m_Inventory == null)
                return null;

            var (itemIDAmountsPerCollection, itemCollectionSizes, itemIDs) = GetInventoryItemSaveDataTuple();
            // An item held in two stacks adds its ID twice to this list.
            SaveSystemManager.InventorySystemManagerItemSaver.SetItemsToSave(FullKey, new ListSlice<uint>(itemIDs));
            return Serialization.Serialize(new InventorySaveData
            {
                ItemIDAmountsPerCollection = itemIDAmountsPerCollection,
                itemCollectionSizes = itemCollectionSizes
            });
        }

        public override void DeserializeAndLoadSaveData(Serialization serializedSaveData)
        {
            if (m_Inventory == null)
                return;

            // The "as" cast yields null for null input or data of another type, and the load then
            // returns without touching the inventory.
            var saveData = serializedSaveData?.DeserializeFields() as InventorySaveData?;
            if (saveData?.ItemIDAmountsPerCollection == null)
                return;

            var data = saveData.Value;
            // Stops at the shorter count: with 3 saved collections and 2 present, collections 0
            // and 1 load and the third saved one is dropped.
            for (int i = 0; i < data.ItemIDAmountsPerCollection.Length && i < m_Inventory.GetItemCollectionCount(); i++)
            {
                // Data with no size array, or a shorter one, falls back to the slot array's
                // length.
                var size = data.itemCollectionSizes != null && i < data.itemCollectionSizes.Length
                    ? data.itemCollectionSizes[i]
                    : data.ItemIDAmountsPerCollection[i].Length;
                LoadItemCollection(m_Inventory.GetItemCollection(i), size, data.ItemIDAmountsPerCollection[i]);
            }
        }

        /// <summary>
        /// Every collection's slots as saved, its size, and the IDs of the items in it.
        /// </summary>
        protected (IDAmountSaveData[][] itemIDAmountsPerCollection, int[] itemCollectionSizes, List<uint> itemIDs) GetInventoryItemSaveDataTuple()
        {
            var count = m_Inventory.GetItemCollectionCount();
            var itemIDAmountsPerCollection = new IDAmountSaveData[count][];
            var itemCollectionSizes = new int[count];
            var itemIDs = new List<uint>();
            for (int i = 0; i < count; i++)
            {
                var stacks = m_Inventory.GetItemCollection(i).GetAllItemStacks();
                // Counts every stack returned, including empty ones, so the size covers all slots.
                itemCollectionSizes[i] = stacks.Count;
                itemIDAmountsPerCollection[i] = new IDAmountSaveData[stacks.Count];
                for (int j = 0; j < stacks.Count; j++)
                {
                    var stack = stacks[j];
                    // Null, item-less or non-positive stacks leave their entry unfilled, so later
                    // indices still line up with their slots.
                    if (stack?.Item == null || stack.Amount <= 0)
                        continue;

                    itemIDAmountsPerCollection[i][j] = new IDAmountSaveData(stack.Item.ID, stack.Amount);
                    itemIDs.Add(stack.Item.ID);
                }
            }

            return (itemIDAmountsPerCollection, itemCollectionSizes, itemIDs);
        }

        /// <summary>
        /// Puts the saved slots back into the collection; a fixed-size one is first given the saved size.
        /// </summary>
        protected void LoadItemCollection(ItemCollection itemCollection, int size, IDAmountSaveData[] idAmounts)
        {
            // A non-additive load empties the collection first; an additive one keeps the current
            // items and adds the saved ones to them.
            if (!m_Additive)
                itemCollection.RemoveAll(true);

            var fixedSizeItemCollection = itemCollection as FixedSizeItemCollection;
            // Resized before any item is added so that slot index j exists. For a collection that
            // is not fixed-size the cast gives null and the size is ignored.
            fixedSizeItemCollection?.SetNumberOfStacks(size);

            for (int j = 0; j < idAmounts.Length; j++)
            {
                // Zero amounts and IDs missing from the item register are skipped, so unknown
                // items are dropped without a message.
                if (idAmounts[j].Amount <= 0 || !InventorySystemManager.ItemRegister.TryGetValue(idAmounts[j].ID, out var item))
                    continue;

                var itemAmount = new ItemAmount(item, idAmounts[j].Amount);
                // Fetched on every pass so j is checked against the collection's current stack
                // count.
                var stacks = itemCollection.GetAllItemStacks();
                // A fixed-size collection takes the item into stack j at index j. An index past
                // the stack count, or a collection that is not fixed-size, falls back to a plain
                // AddItem, which lets the collection pick the place.
                if (fixedSizeItemCollection != null && j < stacks.Count)
                    fixedSizeItemCollection.AddItem(new ItemInfo(itemAmount, fixedSizeItemCollection, stacks[j]), j);
                else
                    itemCollection.AddItem(new ItemInfo(itemAmount));
            }
        }
    }
}
