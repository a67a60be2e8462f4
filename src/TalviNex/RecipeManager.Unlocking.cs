using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Manufacture;

namespace TalviNex
{
    public partial class RecipeManager
    {
        /// <summary>
        /// Set by the "unlock-craft" cheat and the crafting UI's lock checker: every recipe counts as unlocked.
        /// </summary>
        public static bool ForceUnlock { get; set; }

        /// <summary>
        /// A machine's recipe is unlocked once the item it is made from has been registered (or every recipe, under ForceUnlock).
        /// </summary>
        public bool IsUnlocked(CraftingRecipe recipe)
        {
            var ingredient = ManufactureCrafter.GetIngredientFromRecipe(recipe);
            return ForceUnlock || ingredient != null && IsRecipeUnlocked(ingredient.ID, recipe.ID);
        }

        /// <summary>
        /// Registers an item the player got as it is (its raw recipe): every recipe state of the item is unlocked.
        /// Items without an entry in the table are left alone.
        /// </summary>
        public void Register(ItemDefinition itemDefinition)
        {
            if (itemDefinition == null || !_recipeUnlockState.TryGetValue(itemDefinition.ID, out var recipeStateMap))
                return;

            foreach (var recipeID in new System.Collections.Generic.List<uint>(recipeStateMap.Keys))
            {
                recipeStateMap[recipeID] = 1;
                _cachedUnlockRecipes.Add((itemDefinition.ID, recipeID));
            }
        }
    }
}
