// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot (Opsive UIS): a named slot that takes items of one category.
using System;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    [Serializable]
    public struct ItemSlot
    {
        [SerializeField] private string m_Name;
        [SerializeField] private ItemCategory m_Category;

        public ItemSlot(string name, ItemCategory category)
        {
            m_Name = name;
            m_Category = category;
        }

        public string Name => m_Name;
        public ItemCategory Category => m_Category;
    }
}
