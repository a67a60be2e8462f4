// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemCollectionID (Opsive UIS): picks a collection by name and/or purpose.
using System;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    [Serializable]
    public struct ItemCollectionID : IEquatable<ItemCollectionID>
    {
        [SerializeField] private string m_Name;
        [SerializeField] private ItemCollectionPurpose m_Purpose;

        public ItemCollectionID(string name, ItemCollectionPurpose purpose = ItemCollectionPurpose.None)
        {
            m_Name = name;
            m_Purpose = purpose;
        }
        public ItemCollectionID(ItemCollection itemCollection) : this(itemCollection?.Name, itemCollection?.Purpose ?? ItemCollectionPurpose.None) { }

        public string Name => m_Name;
        public ItemCollectionPurpose Purpose => m_Purpose;
        public static ItemCollectionID None => default;

        public bool Compare(ItemCollection itemCollection)
        {
            if (itemCollection == null) return false;
            if (string.IsNullOrEmpty(m_Name) && m_Purpose == ItemCollectionPurpose.None) return false;
            if (!string.IsNullOrEmpty(m_Name) && m_Name != itemCollection.Name) return false;
            return m_Purpose == ItemCollectionPurpose.None || m_Purpose == itemCollection.Purpose;
        }

        public bool Equals(ItemCollectionID other) => m_Name == other.m_Name && m_Purpose == other.m_Purpose;
        public override bool Equals(object obj) => obj is ItemCollectionID other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_Name, m_Purpose);
        public static bool operator ==(ItemCollectionID a, ItemCollectionID b) => a.Equals(b);
        public static bool operator !=(ItemCollectionID a, ItemCollectionID b) => !a.Equals(b);
        public override string ToString() => $"{m_Name} ({m_Purpose})";
    }
}
