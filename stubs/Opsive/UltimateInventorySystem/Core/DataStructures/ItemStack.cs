// Stand-in for Opsive.UltimateInventorySystem.Core.DataStructures.ItemStack (Opsive UIS): one stack of an item amount inside a collection.
using System;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace Opsive.UltimateInventorySystem.Core.DataStructures
{
    [Serializable]
    public class ItemStack
    {
        protected ItemAmount m_ItemAmount;
        [NonSerialized] protected ItemCollection m_ItemCollection;

        public ItemStack() { }
        public ItemStack(ItemAmount itemAmount, ItemCollection itemCollection = null) => Initialize(itemAmount, itemCollection);

        public Item Item => m_ItemAmount.Item;
        public int Amount => m_ItemAmount.Amount;
        public ItemAmount ItemAmount => m_ItemAmount;
        public ItemCollection ItemCollection => m_ItemCollection;
        public IInventory Inventory => m_ItemCollection?.Inventory;
        public ItemInfo ItemInfo => new ItemInfo(m_ItemAmount, m_ItemCollection, this);
        public bool IsInitialized => m_ItemCollection != null;

        public virtual void Initialize(ItemAmount itemAmount, ItemCollection itemCollection)
        {
            m_ItemAmount = itemAmount;
            m_ItemCollection = itemCollection;
        }

        public virtual void Initialize(ItemAmount itemAmount) => m_ItemAmount = itemAmount;

        public virtual void SetAmount(int amount) => m_ItemAmount = new ItemAmount(m_ItemAmount.Item, amount);

        public virtual void Reset()
        {
            m_ItemAmount = default;
            m_ItemCollection = null;
        }

        public override string ToString() => $"ItemStack({m_ItemAmount})";
    }
}
