// Stand-in for Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo (Opsive UIS): an item amount with the collection and stack it refers to.
using System;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace Opsive.UltimateInventorySystem.Core.DataStructures
{
    [Serializable]
    public struct ItemInfo : IEquatable<ItemInfo>
    {
        private ItemAmount m_ItemAmount;
        private ItemCollection m_ItemCollection;
        private ItemStack m_ItemStack;

        public static ItemInfo None => default;

        public ItemInfo(ItemAmount itemAmount, ItemCollection itemCollection = null, ItemStack itemStack = null)
        {
            m_ItemAmount = itemAmount;
            m_ItemCollection = itemCollection ?? itemStack?.ItemCollection;
            m_ItemStack = itemStack;
        }
        public ItemInfo(Item item, int amount = 1, ItemCollection itemCollection = null, ItemStack itemStack = null)
            : this(new ItemAmount(item, amount), itemCollection, itemStack) { }
        public ItemInfo(int amount, Item item, ItemCollection itemCollection = null, ItemStack itemStack = null)
            : this(new ItemAmount(item, amount), itemCollection, itemStack) { }
        public ItemInfo(ItemDefinition itemDefinition, int amount = 1)
            : this(new ItemAmount(InventorySystemManager.CreateItem(itemDefinition), amount)) { }
        public ItemInfo(string itemDefinitionName, int amount = 1)
            : this(new ItemAmount(InventorySystemManager.CreateItem(itemDefinitionName), amount)) { }
        public ItemInfo(ItemInfo itemInfo, int amount)
            : this(new ItemAmount(itemInfo.Item, amount), itemInfo.ItemCollection, itemInfo.ItemStack) { }
        public ItemInfo(int amount, ItemInfo itemInfo) : this(itemInfo, amount) { }
        public ItemInfo(int amount, ItemStack itemStack) : this(new ItemInfo(itemStack), amount) { }
        public ItemInfo(ItemStack itemStack)
            : this(itemStack?.ItemAmount ?? default, itemStack?.ItemCollection, itemStack) { }

        public ItemAmount ItemAmount => m_ItemAmount;
        public Item Item => m_ItemAmount.Item;
        public int Amount => m_ItemAmount.Amount;
        public ItemCollection ItemCollection => m_ItemCollection;
        public ItemStack ItemStack => m_ItemStack;
        public IInventory Inventory => m_ItemCollection?.Inventory;

        public static implicit operator ItemInfo(ItemAmount itemAmount) => new ItemInfo(itemAmount);
        public static implicit operator ItemInfo((int amount, Item item) x) => new ItemInfo(x.item, x.amount);
        public static implicit operator ItemInfo((Item item, int amount) x) => new ItemInfo(x.item, x.amount);
        public static implicit operator ItemInfo((int amount, ItemInfo itemInfo) x) => new ItemInfo(x.itemInfo, x.amount);
        public static implicit operator ItemInfo((ItemInfo itemInfo, int amount) x) => new ItemInfo(x.itemInfo, x.amount);

        public bool Equals(ItemInfo other) => m_ItemAmount == other.m_ItemAmount && m_ItemCollection == other.m_ItemCollection && m_ItemStack == other.m_ItemStack;
        public override bool Equals(object obj) => obj is ItemInfo other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_ItemAmount, m_ItemCollection, m_ItemStack);
        public static bool operator ==(ItemInfo a, ItemInfo b) => a.Equals(b);
        public static bool operator !=(ItemInfo a, ItemInfo b) => !a.Equals(b);
        public override string ToString() => $"ItemInfo({m_ItemAmount}, {m_ItemCollection?.Name})";
    }
}
