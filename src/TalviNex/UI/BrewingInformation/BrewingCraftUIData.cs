/*
 * Carries the chosen recipe, the brewing-count cap and the page context from
 * BrewingPageUIViewModel into the information page.
 */
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.UI.BrewingRecipeList;

namespace TalviNex.UI.BrewingInformation
{
    public class BrewingCraftUIData : IUIData
    {
        public BrewingRecipe BrewingRecipe;
        /// <summary>
        /// Already lowered to the encyclopedia use count for consumable recipes before it gets
        /// here.
        /// </summary>
        public int MaxBrewingCount;
        public BrewingPageUIContextData ContextData;

        public BrewingCraftUIData(BrewingRecipe brewingRecipe, int maxBrewingCount, BrewingPageUIContextData contextData)
        {
            BrewingRecipe = brewingRecipe;
            MaxBrewingCount = maxBrewingCount;
            ContextData = contextData;
        }
    }
}
