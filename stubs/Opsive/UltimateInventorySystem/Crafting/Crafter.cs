// Stand-in for Opsive.UltimateInventorySystem.Crafting.Crafter (Opsive UIS): a component with recipes and a processor.
using System.Collections.Generic;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Crafting.Processors;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Crafting
{
    /// <summary>
    /// Keeps a recipe list with no nulls or duplicates, and a processor that starts as a
    /// SimpleCraftingProcessor.
    /// </summary>
    public class Crafter : MonoBehaviour
    {
        [SerializeField] protected List<CraftingRecipe> m_CraftingRecipes = new List<CraftingRecipe>();
        [SerializeField] protected CraftingProcessor m_Processor = new SimpleCraftingProcessor();

        public CraftingProcessor Processor { get => m_Processor; set => m_Processor = value; }
        public ListSlice<CraftingRecipe> GetRecipes() => m_CraftingRecipes;
        public void AddRecipe(CraftingRecipe recipe) { if (recipe != null && !m_CraftingRecipes.Contains(recipe)) m_CraftingRecipes.Add(recipe); }
    }
}
