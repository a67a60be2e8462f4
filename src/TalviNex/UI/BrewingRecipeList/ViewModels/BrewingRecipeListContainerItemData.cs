/*
 * Carries the single recipe shown by one brewing recipe list slot.
 */
using TalviNex.Core.ContentDatabase.Brewing.Data;

namespace TalviNex.UI.BrewingRecipeList.ViewModels
{
    public class BrewingRecipeListContainerItemData
    {
        public BrewingRecipe BrewingRecipe;
    }
}
