/*
 * Persists the crafting manager's static state. Each non-None recipe type's key-to-count
 * dictionary is written under its own key, along with the array of recorded recipe keys. On load,
 * entries that were found replace the manager's collections. Both coroutines finish in a single
 * step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Save;

namespace TalviNex.Core.CollectiblesCraftingSystem
{
    public class RegisteredCollectiblesCraftingRecipeDataSaver : AbstractMonoSavable
    {
        /// <summary>
        /// Combined with the type name, for example Broomstick gives "Broomstick_CraftCounts".
        /// </summary>
        private const string SAVE_KEY_SUFFIX = "_CraftCounts";
        private const string UPDATED_RECIPE_KEY_SAVE_KEY = "System_CollectiblesCrafting_UpdatedRecipes";
        
        public override IEnumerator Save()
        {
            foreach (var type in Enum.GetValues(typeof(CollectiblesCraftingRecipeType)).Cast<CollectiblesCraftingRecipeType>())
            {
                if (type == CollectiblesCraftingRecipeType.None) continue;
                // Writes each type's dictionary from the manager, which must already be
                // initialized, or the type indexer fails.
                SaveFunction.Save(type.ToString() + SAVE_KEY_SUFFIX, CollectiblesCraftingSystemManager._registeredCraftCountDictionary[type]);
            }
            SaveFunction.Save(UPDATED_RECIPE_KEY_SAVE_KEY, CollectiblesCraftingSystemManager._updatedRegisteredCraftingRecipes);
            yield break;
        }

        public override IEnumerator Load()
        {
            foreach (var type in Enum.GetValues(typeof(CollectiblesCraftingRecipeType)).Cast<CollectiblesCraftingRecipeType>())
            {
                if (type == CollectiblesCraftingRecipeType.None) continue;
                // The concatenation uses the enum's name, so it produces the same key that Save
                // wrote.
                if (SaveFunction.Load(type + SAVE_KEY_SUFFIX, out Dictionary<string, int> recipeCounts))
                {
                    // Only a successful load replaces a type's dictionary; otherwise the empty
                    // dictionary from Initialize stays in place.
                    CollectiblesCraftingSystemManager._registeredCraftCountDictionary[type] = recipeCounts;
                }
            }
            SaveFunction.Load(UPDATED_RECIPE_KEY_SAVE_KEY, out string[] recipeKeys);
            // A missing or null saved array leaves the current array unchanged.
            if (recipeKeys != null)
            {
                CollectiblesCraftingSystemManager._updatedRegisteredCraftingRecipes = recipeKeys;
            }
            yield break;
        }
    }
}
