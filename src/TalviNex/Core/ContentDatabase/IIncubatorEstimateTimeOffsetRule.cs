/*
 * A rule that matches crafting recipes and returns a GameTime offset for the incubator estimate.
 */
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Time;

namespace TalviNex.Core.ContentDatabase
{
    public interface IIncubatorEstimateTimeOffsetRule
    {
        bool IsMatch(CraftingRecipe craftingRecipe);
        GameTime CalculateEstimateTimeOffset(CraftingRecipe craftingRecipe);
    }
}
