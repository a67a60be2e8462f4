// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlotSet (Opsive UIS): the ordered slots of an equipment collection.
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    public class ItemSlotSet : ScriptableObject
    {
        [SerializeField] protected List<ItemSlot> m_ItemSlots = new List<ItemSlot>();

        public IReadOnlyList<ItemSlot> ItemSlots => m_ItemSlots;

        public void AddSlot(ItemSlot slot) => m_ItemSlots.Add(slot);

        public ItemSlot? GetSlot(int index) => index >= 0 && index < m_ItemSlots.Count ? m_ItemSlots[index] : (ItemSlot?)null;

        public int GetIndexOf(string slotName) => m_ItemSlots.FindIndex(s => s.Name == slotName);

        public int GetIndexOf(ItemCategory category)
        {
            for (int i = 0; i < m_ItemSlots.Count; i++)
                if (m_ItemSlots[i].Category != null && m_ItemSlots[i].Category.InherentlyContains(category)) return i;
            return -1;
        }
    }
}
