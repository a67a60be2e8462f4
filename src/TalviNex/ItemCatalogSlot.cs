/*
 * One catalog position held as a value: whether it holds an item, is empty or is locked, its
 * flattened index, and the item info. State and item info are fixed at construction, while
 * SlotFlattenIndex stays a writable field.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace TalviNex
{
    public struct ItemCatalogSlot
    {
        public enum SlotState { Normal, Empty, Lock }
        readonly SlotState _state;

        public int SlotFlattenIndex;

        readonly ItemInfo _itemInfo;

        public readonly SlotState State => _state;
        public readonly ItemInfo ItemInfo => _itemInfo;

        public ItemCatalogSlot(SlotState state, int slotFlattenIndex, ItemInfo itemInfo)
        {
            _state = state;
            SlotFlattenIndex = slotFlattenIndex;
            _itemInfo = itemInfo;
        }
    }
}
