/*
 * Row model for the ingredient list, wrapping one required item and its amount for
 * CraftingListContainerItemUIViewModel.SetContent.
 */
using TalviNex.UI.GridBuildingSystem.Shared;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex;
using TalviNex.Core.ContentDatabase;

namespace TalviNex
{
    public class CraftingIngredientsListItemData
    {
        public ItemDefinitionAmount IngredientAmount;

        public CraftingIngredientsListItemData(ItemDefinitionAmount ingredientAmount)
        {
            IngredientAmount = ingredientAmount;
        }
    }
}
