// Stand-in for Opsive.UltimateInventorySystem.Core.DataStructures.ItemDefinitionAmount (Opsive UIS): an item definition and an amount.
using System;

namespace Opsive.UltimateInventorySystem.Core.DataStructures
{
    [Serializable]
    public struct ItemDefinitionAmount : IEquatable<ItemDefinitionAmount>
    {
        [UnityEngine.SerializeField] private ItemDefinition m_ItemDefinition;
        [UnityEngine.SerializeField] private int m_Amount;

        public ItemDefinitionAmount(ItemDefinition itemDefinition, int amount = 1)
        {
            m_ItemDefinition = itemDefinition;
            m_Amount = amount;
        }
        public ItemDefinitionAmount(int amount, ItemDefinition itemDefinition) : this(itemDefinition, amount) { }

        public ItemDefinition ItemDefinition => m_ItemDefinition;
        public int Amount => m_Amount;

        public static implicit operator ItemDefinitionAmount((int amount, ItemDefinition itemDefinition) x) => new ItemDefinitionAmount(x.itemDefinition, x.amount);
        public static implicit operator ItemDefinitionAmount((ItemDefinition itemDefinition, int amount) x) => new ItemDefinitionAmount(x.itemDefinition, x.amount);

        public bool Equals(ItemDefinitionAmount other) => m_ItemDefinition == other.m_ItemDefinition && m_Amount == other.m_Amount;
        public override bool Equals(object obj) => obj is ItemDefinitionAmount other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_ItemDefinition, m_Amount);
        public static bool operator ==(ItemDefinitionAmount a, ItemDefinitionAmount b) => a.Equals(b);
        public static bool operator !=(ItemDefinitionAmount a, ItemDefinitionAmount b) => !a.Equals(b);
        public override string ToString() => $"{m_Amount} {m_ItemDefinition}";
    }
}
