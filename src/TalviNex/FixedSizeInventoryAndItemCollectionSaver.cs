/*
 * Saves every item collection of the inventory as a name plus its slots, and on load restores them
 * by name. SerializeSaveData takes the per-collection slot data, sizes and item IDs from the base
 * saver's GetInventoryItemSaveDataTuple. It then reads the names by collection index and registers
 * the item IDs with the manager's item saver under FullKey. DeserializeAndLoadSaveData pairs the
 * three arrays by index, gets or creates each named collection, and hands it to
 * LoadItemCollection.
 */
using System;
using System.Collections.Generic;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.SaveSystem;
using TalviNex.Save;

namespace TalviNex
{
    /// <summary>
    /// Saves the collections of an inventory by name, slot by slot. On load a collection missing from the
    /// inventory is created (as _itemCollectionType) under its saved name, so collections made at run time (a
    /// merchant's stock, a delivery's items) come back too.
    /// </summary>
    public class FixedSizeInventoryAndItemCollectionSaver : FixedSizeInventorySaver
    {
        [Serializable]
        public struct CollectionSaveData
        {
            /// <summary>
            /// Entry i of CollectionNames, ItemIDAmountsPerCollection and itemCollectionSizes all
            /// describe the same collection.
            /// </summary>
            public string[] CollectionNames;
            public IDAmountSaveData[][] ItemIDAmountsPerCollection;
            /// <summary>
            /// May be null or shorter than the other arrays. Load then uses the slot array's length
            /// as the size.
            /// </summary>
            public int[] itemCollectionSizes;
        }

        /// <summary>
        /// The save system orders savers by this priority.
        /// </summary>
        public virtual int LoadPriority => m_Priority;

        /// <summary>
        /// Only used for collections missing on load. It must derive from ItemCollection and have a
        /// public parameterless constructor, because Activator.CreateInstance and the cast below
        /// need both.
        /// </summary>
        protected virtual Type _itemCollectionType => typeof(FixedSizeItemCollection);

        protected override void Awake()
        {
            // Copied before base.Awake runs, so a subclass's LoadPriority override is already in
            // m_Priority when the base saver starts.
            m_Priority = LoadPriority;
            base.Awake();
        }

        public override Serialization SerializeSaveData()
        {
            if (m_Inventory == null)
                return null;

            var (itemIDAmountsPerCollection, itemCollectionSizes, itemIDs) = GetInventoryItemSaveDataTuple();
            var names = new string[m_Inventory.GetItemCollectionCount()];
            for (int i = 0; i < names.Length; i++)
                names[i] = m_Inventory.GetItemCollection(i).Name;

            // Hands the IDs gathered from all collections to the manager's item saver under this
            // saver's key, alongside the collection data returned below.
            SaveSystemManager.InventorySystemManagerItemSaver.SetItemsToSave(FullKey, new ListSlice<uint>(itemIDs));
            return Serialization.Serialize(new CollectionSaveData
            {
                CollectionNames = names,
                ItemIDAmountsPerCollection = itemIDAmountsPerCollection,
                itemCollectionSizes = itemCollectionSizes
            });
        }

        public override void DeserializeAndLoadSaveData(Serialization serializedSaveData)
        {
            if (m_Inventory == null)
                return;

            // The as-cast yields null when the input is null or deserializes to another type. The
            // check below then returns without loading anything.
            var saveData = serializedSaveData?.DeserializeFields() as CollectionSaveData?;
            if (saveData?.ItemIDAmountsPerCollection == null || saveData.Value.CollectionNames == null)
                return;

            var data = saveData.Value;
            // Stops at the shorter of the names and slot arrays, so extra entries in either are
            // ignored.
            for (int i = 0; i < data.CollectionNames.Length && i < data.ItemIDAmountsPerCollection.Length; i++)
            {
                // Example: sizes [10, 4] with three collections gives sizes 10 and 4 to the first
                // two, and the third gets the length of its own slot array.
                var size = data.itemCollectionSizes != null && i < data.itemCollectionSizes.Length
                    ? data.itemCollectionSizes[i]
                    : data.ItemIDAmountsPerCollection[i].Length;
                LoadItemCollection(GetOrCreateItemCollection(data.CollectionNames[i]), size, data.ItemIDAmountsPerCollection[i]);
            }
        }

        /// <summary>
        /// Reuses the inventory's collection of that name when there is one. Otherwise it builds a
        /// new _itemCollectionType, names it, initializes it against this inventory and adds it, so
        /// later lookups by the same name find it.
        /// </summary>
        private ItemCollection GetOrCreateItemCollection(string collectionName)
        {
            var itemCollection = m_Inventory.GetItemCollection(collectionName);
            if (itemCollection != null)
                return itemCollection;

            itemCollection = (ItemCollection)Activator.CreateInstance(_itemCollectionType);
            itemCollection.SetName(collectionName);
            itemCollection.Initialize(m_Inventory, false);
            m_Inventory.AddItemCollection(itemCollection);
            return itemCollection;
        }
    }
}
