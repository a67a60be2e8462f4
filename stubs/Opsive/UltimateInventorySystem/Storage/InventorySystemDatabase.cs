// Stand-in for Opsive.UltimateInventorySystem.Storage.InventorySystemDatabase (Opsive UIS): the asset listing categories, definitions, currencies and recipes.
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Crafting;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Storage
{
    public class InventorySystemDatabase : ScriptableObject
    {
        [SerializeField] protected ItemCategory[] m_ItemCategories = new ItemCategory[0];
        [SerializeField] protected ItemDefinition[] m_ItemDefinitions = new ItemDefinition[0];
        [SerializeField] protected Currency[] m_Currencies = new Currency[0];
        [SerializeField] protected CraftingRecipe[] m_CraftingRecipes = new CraftingRecipe[0];

        public ItemCategory[] ItemCategories { get => m_ItemCategories; set => m_ItemCategories = value ?? new ItemCategory[0]; }
        public ItemDefinition[] ItemDefinitions { get => m_ItemDefinitions; set => m_ItemDefinitions = value ?? new ItemDefinition[0]; }
        public Currency[] Currencies { get => m_Currencies; set => m_Currencies = value ?? new Currency[0]; }
        public CraftingRecipe[] CraftingRecipes { get => m_CraftingRecipes; set => m_CraftingRecipes = value ?? new CraftingRecipe[0]; }
    }
}
