using Opsive.UltimateInventorySystem.Core;

namespace TalviNex
{
    public partial class RecipeManager
    {
        /// <summary>
        /// Set by the "unlock-craft" cheat and the crafting UI's lock checker: every recipe counts as unlocked.
        /// </summary>
        public static bool ForceUnlock { get; set; }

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
