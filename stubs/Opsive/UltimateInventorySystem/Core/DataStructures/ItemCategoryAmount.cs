// Stand-in for Opsive.UltimateInventorySystem.Core.DataStructures.ItemCategoryAmount (Opsive UIS): an item category and an amount.
using System;

namespace Opsive.UltimateInventorySystem.Core.DataStructures
{
    [Serializable]
    public struct ItemCategoryAmount
    {
        [UnityEngine.SerializeField] private ItemCategory m_ItemCategory;
        [UnityEngine.SerializeField] private int m_Amount;

        public ItemCategoryAmount(ItemCategory itemCategory, int amount = 1)
        {
            m_ItemCategory = itemCategory;
            m_Amount = amount;
        }
        public ItemCategoryAmount(int amount, ItemCategory itemCategory) : this(itemCategory, amount) { }

        public ItemCategory ItemCategory => m_ItemCategory;
        public int Amount => m_Amount;
    }
}
