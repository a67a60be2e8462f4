/*
 * Defines the unlock test that recipe menus and slot models run on each crafting recipe.
 */
using Opsive.UltimateInventorySystem.Crafting;

namespace TalviNex.UI.Manufacture
{
    public interface ICraftRecipeLockChecker
    {
        bool IsUnLocked(CraftingRecipe recipe, bool withOutNotify);
    }
}
