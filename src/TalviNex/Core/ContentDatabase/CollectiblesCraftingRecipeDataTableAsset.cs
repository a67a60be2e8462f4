/*
 * Holds the crafting recipe table and answers lookups by recipe GUID key, by output item
 * definition and by recipe item definition, plus per-theme craftability checks for grid building
 * props and broomsticks. Recipes live in the serialized _values list. OnBeforeSerialize writes a
 * parallel _keys list by index, and OnAfterDeserialize rebuilds the three lookup dictionaries from
 * both lists. The lookup methods read only those dictionaries, so they reflect the state of the
 * last deserialization. The craftability checks search the two craftability lists directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [ContentTableAsset]
    public class CollectiblesCraftingRecipeDataTableAsset : ContentTableBase, IUniqueKeyTable<string, CollectiblesCraftingRecipeData>, ISerializationCallbackReceiver
    {
        [SerializeField]
        private Sprite _recipeOnlyRecipeItemIcon;
        /// <summary>
        /// Parallel to _values by index. It is rewritten from each value's Key before every
        /// serialization and read back to build the dictionaries on load.
        /// </summary>
        [SerializeField][HideInInspector]
        private List<string> _keys = null;
        [SerializeField]
        private List<CollectiblesCraftingRecipeData> _values = null;
        [SerializeField]
        private List<GridBuildingPropCraftabilityTableData> _gridBuildingPropCraftabilityTable = null;
        [SerializeField]
        private List<BroomstickCraftabilityTableData> _broomstickCraftabilityDataTable = null;

        public IReadOnlyCollection<string> Keys => _keys;
        public IReadOnlyCollection<CollectiblesCraftingRecipeData> Values => _values;
        /// <summary>
        /// Filters on every enumeration, so results follow the current _values without relying on
        /// the lookup dictionaries.
        /// </summary>
        public IEnumerable<CollectiblesCraftingRecipeData> GridBuildingPropRecipes =>
            Values.Where(x => x.Type == CollectiblesCraftingRecipeType.GridBuildingProp);

        public IEnumerable<CollectiblesCraftingRecipeData> BroomstickRecipes =>
            Values.Where(x => x.Type == CollectiblesCraftingRecipeType.Broomstick);
        public IReadOnlyList<GridBuildingPropCraftabilityTableData> GridBuildingPropCraftabilityTable => _gridBuildingPropCraftabilityTable;
        public IReadOnlyList<BroomstickCraftabilityTableData> BroomstickCraftabilityTable => _broomstickCraftabilityDataTable;

        /// <summary>
        /// Resolves the table through the handler by asset name on each access; nothing is cached
        /// here.
        /// </summary>
        public static CollectiblesCraftingRecipeDataTableAsset Table =>
            ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>("CollectiblesCraftingRecipeDataTableAsset");


        #region Lookup Table
        /// <summary>
        /// Created and filled only by UpdateLookupTable, which runs from OnAfterDeserialize.
        /// </summary>
        private Dictionary<string, CollectiblesCraftingRecipeData> _lookupTable;
        private Dictionary<ItemDefinition, CollectiblesCraftingRecipeData> _lookupTableByOutputItemDefinition =
            new();
        private Dictionary<ItemDefinition, CollectiblesCraftingRecipeData> _lookupTableByRecipeItemDefinition =
            new();

        // 멤버 보유 확인 로직
        // 찾는 개체가 딕셔너리의 키인지 즉 멤버인지 확인하고, Boolean 형식으로 반환합니다.
        public bool IsRegistered(string guidKey)
        {
            // Matches GUID keys only; recipes skipped as duplicates or null entries during the
            // rebuild are not found.
            return _lookupTable.ContainsKey(guidKey);
        }

        public bool IsRegistered(ItemDefinition outputItemDefinition)
        {
            // True only when a recipe with exactly this definition as its Output was registered;
            // recipes with a null Output never match.
            return TryGetRecipe(outputItemDefinition, out _);
        }

        public bool TryGetRecipe(ItemDefinition outputItemDefinition, out CollectiblesCraftingRecipeData recipe)
        {
            return _lookupTableByOutputItemDefinition.TryGetValue(outputItemDefinition, out recipe);
        }

        public bool TryGetRecipeByRecipeItem(ItemDefinition recipeItemDefinition, out CollectiblesCraftingRecipeData recipe)
        {
            // Maps a recipe item back to its recipe. When two recipes share a recipe item, the
            // first one in list order is kept.
            return _lookupTableByRecipeItemDefinition.TryGetValue(recipeItemDefinition, out recipe);
        }

        // 피스 배경별 건축물 아이템 제작 가능 여부 확인 로직
        public bool IsCraftablePropTheme(string themeName)
        {
            // Linear search returning the first entry whose key equals the theme name. A theme
            // with no entry counts as not craftable.
            var tableData = _gridBuildingPropCraftabilityTable.Find((x) => x.Key.Equals(themeName));
            return tableData != null && tableData.CanCraft;
        }

        public bool IsCraftableBroomstickTheme(string themeName)
        {
            var tableData = _broomstickCraftabilityDataTable.Find((x) => x.Key.Equals(themeName));
            return tableData != null && tableData.CanCraft;
        }
        #endregion

        #region Serializable
        public void OnBeforeSerialize()
        {
            _keys ??= new();
            // Clearing before refilling keeps _keys exactly as long as _values, so indices stay
            // paired.
            _keys.Clear();

            if (_values == null)
            {
                return;
            }

            for (int i = 0; i < _values.Count; i++)
            {
                if (_values[i] == null)
                {
                    // An empty-string placeholder stands in for a null recipe so that later keys
                    // stay at their values' indices.
                    _keys.Add(string.Empty);
                    continue;
                }

                _keys.Add(_values[i].Key);
            }
        }

        public void OnAfterDeserialize()
        {
            UpdateLookupTable();
        }

        private void UpdateLookupTable()
        {
            _lookupTable ??= new();
            // Each dictionary is cleared before refilling, so repeated deserialization never
            // leaves stale entries behind.
            _lookupTable.Clear();
            _lookupTableByOutputItemDefinition ??= new();
            _lookupTableByOutputItemDefinition.Clear();
            _lookupTableByRecipeItemDefinition ??= new();
            _lookupTableByRecipeItemDefinition.Clear();

            if (_values == null)
            {
                return;
            }

            // Bounded by the shorter list, which guards against a _keys list that is out of step
            // with _values.
            for (int i = 0; i < _keys.Count && i < _values.Count; i++)
            {
                if (_values[i] == null)
                    continue;

                // If keys repeat, the first recipe wins. For values [A "x", B "x"], only A is
                // stored, and B's Output and RecipeItem are not indexed either.
                if (!_lookupTable.ContainsKey(_keys[i]))
                {
                    var value = _values[i];
                    _lookupTable.TryAdd(_keys[i], value);
                    
                    // output이 null일 수 있다. (조합법만 보여주는 레시피)
                    if(value.Output != null)
                        _lookupTableByOutputItemDefinition.TryAdd(value.Output, value);

                    // Recipes without a recipe item are simply not reachable through
                    // TryGetRecipeByRecipeItem.
                    if(_values[i].RecipeItem != null)
                        _lookupTableByRecipeItemDefinition.TryAdd(value.RecipeItem, value);
                }
            }
        }
        #endregion
    }
}
