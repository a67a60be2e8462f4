/*
 * Stores brewing recipes under string names in a serialized dictionary, reached through a static
 * accessor that fetches the table from the content database by its class name. Adding goes through
 * the dictionary's TryAdd, and lookups also prune entries whose stored recipe has become null.
 */
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/BrewingRecipeDataTable")]
    [ContentTableAsset("")]
    public class BrewingRecipeDataTableAsset : ContentTableBase, IUniqueKeyTable<BrewingRecipe>, IUniqueKeyTable<string, BrewingRecipe>
    {
        [SerializeField]
        private SerializableDictionary<string, BrewingRecipe> _brewingRecipeRecords;

        public IReadOnlyCollection<string> Keys => _brewingRecipeRecords.Keys;

        public IReadOnlyCollection<BrewingRecipe> Values => _brewingRecipeRecords.Values;

        #region Getters

        public bool TryAddBrewingRecipe(string recipeName, BrewingRecipe brewingRecipe)
        {
            return _brewingRecipeRecords.TryAdd(recipeName, brewingRecipe);
        }
        public bool TryGetBrewingRecipe(string recipeName, out BrewingRecipe brewingRecipe)
        {
            // A name that is present but maps to a null recipe is removed here, so this call
            // returns false and later lookups miss the name entirely.
            if (_brewingRecipeRecords.TryGetValue(recipeName, out brewingRecipe))
            {
                if (brewingRecipe != null)
                {
                    return true;
                }
                else
                {
                    // 참조 살아 있지만 null인 경우: 딕셔너리에서도 정리
                    _brewingRecipeRecords.Remove(recipeName);
                }
            }
            // Cleared on every failing path so callers see null whenever the method returns false.
            brewingRecipe = null;
            return false;
        }

        /// <summary>
        /// The table is fetched by its class name on every access, and nothing is cached in this
        /// class.
        /// </summary>
        public static BrewingRecipeDataTableAsset Table => ContentDatabaseHandler.GetTable<BrewingRecipeDataTableAsset>(
            $"{nameof(BrewingRecipeDataTableAsset)}");
        #endregion
    }
}
