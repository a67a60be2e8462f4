// Stand-in for Opsive.UltimateInventorySystem.Crafting.CraftingIngredients (Opsive UIS): the amounts a recipe consumes.
using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Crafting
{
    /// <summary>
    /// Holds the four amount groups a recipe consumes; the second constructor turns a null argument
    /// into an empty group.
    /// </summary>
    [Serializable]
    public class CraftingIngredients
    {
        [SerializeField] protected ItemCategoryAmounts m_ItemCategoryAmounts = new ItemCategoryAmounts();
        [SerializeField] protected ItemDefinitionAmounts m_ItemDefinitionAmounts = new ItemDefinitionAmounts();
        [SerializeField] protected ItemAmounts m_ItemAmounts = new ItemAmounts();
        [SerializeField] protected CurrencyAmounts m_CurrencyAmounts = new CurrencyAmounts();

        public CraftingIngredients() { }
        public CraftingIngredients(ItemDefinitionAmounts itemDefinitionAmounts, CurrencyAmounts currencyAmounts = null)
        {
            m_ItemDefinitionAmounts = itemDefinitionAmounts ?? new ItemDefinitionAmounts();
            m_CurrencyAmounts = currencyAmounts ?? new CurrencyAmounts();
        }

        public ItemCategoryAmounts ItemCategoryAmounts { get => m_ItemCategoryAmounts; set => m_ItemCategoryAmounts = value; }
        public ItemDefinitionAmounts ItemDefinitionAmounts { get => m_ItemDefinitionAmounts; set => m_ItemDefinitionAmounts = value; }
        public ItemAmounts ItemAmounts { get => m_ItemAmounts; set => m_ItemAmounts = value; }
        public CurrencyAmounts CurrencyAmounts { get => m_CurrencyAmounts; set => m_CurrencyAmounts = value; }
    }
}
