/*
 * Reads and edits saved player equipment, treating the first item collection as an array of slots.
 * Slot names come from an ItemSlotsSnapshot, and a name's index in that list is its slot's index
 * in the collection. The snapshot must be set with SetSlotSnapshot before any name-based lookup,
 * because SlotNames throws InvalidOperationException otherwise. Removal empties slots by setting
 * their ID to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.SaveSystem;

namespace TalviNex
{
    public class PlayerEquipmentMigrationProcessor : InventoryMigrationProcessor
    {
        public ItemSlotsSnapshot SlotsSnapshot { get; private set; }

        public string[] SlotNames
        {
            get
            {
                if (SlotsSnapshot?.ItemSlotNames == null)
                    throw new InvalidOperationException($"[{nameof(PlayerEquipmentMigrationProcessor)}] " +
                                                        $"반드시 {nameof(SetSlotSnapshot)}를 사용하여 당시 버전의 아이템 슬롯 정보를 명시해야 합니다.");
                return SlotsSnapshot.ItemSlotNames;
            }
        }

        public void SetSlotSnapshot(ItemSlotsSnapshot snapshot)
        {
            SlotsSnapshot = snapshot;
        }

        /// <summary>
        /// Describes the slot layout of one past version. Subclasses supply the version label and
        /// the ordered slot names.
        /// </summary>
        public abstract class ItemSlotsSnapshot
        {
            public abstract string Version { get; }
            public abstract string[] ItemSlotNames { get; }
        }

        /// <summary>
        /// Returns the first matching index, or -1 when the name is absent.
        /// </summary>
        public int GetSlotIndexByName(string slotName)
        {
            return Array.FindIndex(SlotNames, snapshotSlotName => snapshotSlotName == slotName);
        }

        /// <summary>
        /// Returns null when the data is not InventorySaveData or when the name maps to no slot
        /// within the collection.
        /// </summary>
        public IDAmountSaveData? GetItemAmountBySlotName(object inventoryData, string slotName)
        {
            if (!(inventoryData is InventorySaver.InventorySaveData playerEquipmentData))
                return null;

            var slotIndex = GetSlotIndexByName(slotName);
            var itemCollection = playerEquipmentData.ItemIDAmountsPerCollection[0];
            if (slotIndex < 0 || slotIndex >= itemCollection.Length)
                return null;

            return itemCollection[slotIndex];
        }

        /// <summary>
        /// Overwrites the slot in place. A wrong data type or an out-of-range index does nothing.
        /// </summary>
        public void ReplaceItemAmountBySlotIndex(object inventoryData, int slotIndex, IDAmountSaveData replaceTo)
        {
            if (!(inventoryData is InventorySaver.InventorySaveData playerEquipmentData))
                return;
            var itemCollection = playerEquipmentData.ItemIDAmountsPerCollection[0];
            if (slotIndex < 0 || slotIndex >= itemCollection.Length)
                return;

            itemCollection[slotIndex] = replaceTo;
        }

        public override bool CheckIfItemIsInInventory(object inventoryData, List<uint> itemIDs, string collectionName = null)
        {
            if (!(inventoryData is InventorySaver.InventorySaveData playerEquipmentData))
                return false;

            // True when any slot holds any of the listed IDs.
            return playerEquipmentData.ItemIDAmountsPerCollection[0].Any(item => itemIDs.Contains(item.ID));
        }

        public override void RemoveItemFromInventory(object inventoryData, List<uint> itemIDs, int amount, string collectionName = null)
        {
            if (!(inventoryData is InventorySaver.InventorySaveData playerEquipmentData))
                return;

            var itemCollection = playerEquipmentData.ItemIDAmountsPerCollection[0];

            foreach (var itemID in itemIDs)
            {
                // One amount is shared across the listed IDs in order. For example, removing 3
                // when A holds 2 and B holds 5 takes 2 from A and 1 from B.
                RemoveItemInCollection(itemCollection, itemID, ref amount, true);
                // A negative amount means remove all, so it goes on through every listed ID.
                if (amount == 0)
                    break;
            }
        }

        public override List<IDAmountSaveData> GetAllItemsInInventory(object inventoryData, string collectionName = null)
        {
            if (!(inventoryData is InventorySaver.InventorySaveData playerEquipmentData))
                return null;

            // Returns a new list of the slot entries, including empty slots.
            return playerEquipmentData.ItemIDAmountsPerCollection[0].ToList();
        }
    }
}
