/*
 * Tracks, for each item ID and each recipe ID, a byte state in which any nonzero value means the
 * recipe is unlocked for that item. Start fills the table with every recipe at 0 for item IDs 0 to
 * SingleItemIDCount minus one. IsRecipeUnlocked checks a set of known unlocked pairs first, then
 * the table, and adds positive answers to that set. The object survives scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    public partial class RecipeManager : MonoSingleton<RecipeManager>
    {
        /// <summary>
        /// The outer key is the item ID and the inner key is the recipe ID. It is public so the
        /// saver can write loaded states straight into it.
        /// </summary>
        public Dictionary<uint, Dictionary<uint, byte>> _recipeUnlockState = new();
        /// <summary>
        /// Pairs are only added here. Clearing happens in the saver when it loads.
        /// </summary>
        public HashSet<(uint, uint)> _cachedUnlockRecipes = new();

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            RecipeSO[] allRecipes = IDDatabase.GetAll<RecipeSO>().ToArray();
            
            // Dictionary.Add throws if two recipes share an ID, or if this loop runs a second time
            // on the filled table.
            for (uint j = 0; j < IDDatabase.SingleItemIDCount; j++)
            {
                _recipeUnlockState.Add(j, new Dictionary<uint, byte>());
                foreach (var recipe in allRecipes)
                {
                    _recipeUnlockState[j].Add(recipe.ID, 0);
                }
            }
        }

        /// <summary>
        /// 레시피가 잠금 해제 상태인지 확인합니다.
        /// </summary>
        public bool IsRecipeUnlocked(uint itemID, uint recipeID)
        {
            // The cache is keyed by item and recipe, so one item's unlock answers for that item only.
            if (_cachedUnlockRecipes.Contains((itemID, recipeID)))
            {
                return true;
            }
            
            if (!_recipeUnlockState.TryGetValue(itemID, out var recipeStateMap))
            {
                return false;
            }

            if (!recipeStateMap.TryGetValue(recipeID, out var unlockState))
            {
                return false;
            }

            // Any nonzero byte counts as unlocked, so a value of 2 returns true just like 1.
            bool result = unlockState > 0;

            if (result)
            {
                _cachedUnlockRecipes.Add((itemID, recipeID));
            }

            return result;
        }
    }
}
