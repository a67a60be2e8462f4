/*
 * Keeps a static list of recipe names that Lua scripts can add to or clear, and hands it out as a
 * read-only view. The list is emptied on load and again whenever GameLoader raises
 * OnBeforeSceneLoading.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace TalviNex.UI.BrewingRecipeList
{
    public static class TutorialBrewingRecipeListUILuaController
    {
        private static readonly List<string> ImportantRecipeNames = new();
        private static bool _initialized = false;
        
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            ImportantRecipeNames.Clear();
        }

        [RuntimeInitializeOnLoadMethod]
        private static void InitializeOnLoad()
        {
            GameLoader.OnBeforeSceneLoading += Initialize;
        }

        [LuaMethod()]
        public static void AddImportantRecipe(string recipeName)
        {
            if (!_initialized)
            {
                _initialized = true;
            }
            
            // Duplicates are not filtered, so adding the same name twice stores it twice.
            ImportantRecipeNames.Add(recipeName);
        }

        [LuaMethod()]
        public static void RemoveAllImportantRecipes()
        {
            if (_initialized)
            {
                _initialized = false;
            }
            
            ImportantRecipeNames.Clear();
        }

        /// <summary>
        /// AsReadOnly wraps the live list, so names added or cleared later show through a
        /// collection handed out earlier.
        /// </summary>
        public static ReadOnlyCollection<string> GetImportantRecipeNames()
        {
            return ImportantRecipeNames.AsReadOnly();
        }
    }
}
