// Recipe unlocks per item: the recipe table is built for every item ID and recipe, an item the player gets
// unlocks its recipes (for that item only), and the states are saved as Player_Recipe_State and loaded back.
using System.Collections;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Checks recipe unlocking per item: two recipe assets and a recipe manager with its saver are
    /// built, getting an item unlocks that item's recipes, and the states survive a save, a clear
    /// and a load. Setup registers Stew (10) and Tea (11) under Resources, sets the single item ID
    /// count, adds RecipeManager and RecipeSaver on one object, and runs a frame. Run prints the
    /// table size, registers a carrot as item 1, and drives the saver's enumerators synchronously
    /// with the nested Run.
    /// </summary>
    public static class RecipesJob
    {
        public static RecipeSaver Saver;

        public static void Setup()
        {
            Boot.Start(null, null);
            foreach (var (name, id) in new[] { ("Stew", 10u), ("Tea", 11u) })
            {
                // Unregistering first lets a repeated Setup replace the asset under the same path.
                Resources.Unregister("Recipes/" + name);
                var recipe = ScriptableObject.CreateInstance<RecipeSO>();
                recipe.name = name;
                recipe.ID = id;
                Resources.Register("Recipes/" + name, recipe);
            }
            IDDatabase.SingleItemIDCount = 3;
            var go = new GameObject("RecipeManager", typeof(RecipeManager), typeof(RecipeSaver));
            Saver = go.GetComponent<RecipeSaver>();
            // Runs one frame after both components are added.
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>
        /// Steps the enumerator to its end within the call and steps any nested enumerator it
        /// yields the same way, depth first; other yielded values are ignored.
        /// </summary>
        static void Run(IEnumerator routine) { while (routine.MoveNext()) if (routine.Current is IEnumerator inner) Run(inner); }

        /// <summary>
        /// Four entries: items 1 and 2 each paired with recipes 10 and 11.
        /// </summary>
        public static string States() =>
            string.Join(", ", new[] { 1u, 2u }.SelectMany(item => new[] { 10u, 11u }.Select(recipe => $"item {item} recipe {recipe}: {(RecipeManager.Instance.IsRecipeUnlocked(item, recipe) ? "unlocked" : "locked")}")));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"table: {RecipeManager.Instance._recipeUnlockState.Count} items x {RecipeManager.Instance._recipeUnlockState[0].Count} recipes");
            RecipeManager.Instance.Register(ItemDefinition.Create("Carrot", ItemCategory.Create("Food"), 1));
            output.WriteLine("Carrot (item 1) got: " + States());
            Run(Saver.Save());
            // Keys are copied with ToArray because writing to a dictionary while enumerating its
            // keys throws. Zeroing every entry and clearing the cache leaves only the saved data
            // to restore the states.
            foreach (var map in RecipeManager.Instance._recipeUnlockState.Values) foreach (var k in map.Keys.ToArray()) map[k] = 0;
            RecipeManager.Instance._cachedUnlockRecipes.Clear();
            output.WriteLine("cleared: " + States());
            Run(Saver.Load());
            output.WriteLine("loaded: " + States());
            return 0;
        }
    }
}
