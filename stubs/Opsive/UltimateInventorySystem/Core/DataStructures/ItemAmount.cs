// Stand-in for Opsive.UltimateInventorySystem.Core.DataStructures.ItemAmount (Opsive UIS): an item and an amount.
using System;

namespace Opsive.UltimateInventorySystem.Core.DataStructures
{
    [Serializable]
    public struct ItemAmount : IEquatable<ItemAmount>
    {
        private Item m_Item;
        private int m_Amount;

        public ItemAmount(Item item, int amount = 1)
        {
            m_Item = item;
            m_Amount = amount;
        }
        public ItemAmount(int amount, Item item) : this(item, amount) { }
        public ItemAmount(ItemDefinition itemDefinition, int amount) : this(InventorySystemManager.CreateItem(itemDefinition), amount) { }

        public Item Item => m_Item;
        public int Amount => m_Amount;
        public static ItemAmount None => default;

        public static implicit operator ItemAmount((int amount, Item item) x) => new ItemAmount(x.item, x.amount);
        public static implicit operator ItemAmount((Item item, int amount) x) => new ItemAmount(x.item, x.amount);
        public static implicit operator ItemAmount(ItemInfo itemInfo) => itemInfo.ItemAmount;

        public bool Equals(ItemAmount other) => m_Item == other.m_Item && m_Amount == other.m_Amount;
        public override bool Equals(object obj) => obj is ItemAmount other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_Item, m_Amount);
        public static bool operator ==(ItemAmount a, ItemAmount b) => a.Equals(b);
        public static bool operator !=(ItemAmount a, ItemAmount b) => !a.Equals(b);
        public override string ToString() => $"{m_Amount} {m_Item}";
    }
}
