/*
 * Generates a merchant's broomstick stock for a session. Themes are drawn from the included set
 * with grade-weighted odds, and a global variable sets how many are drawn. For each drawn theme,
 * one broomstick-category item whose Theme attribute names that theme is kept. The picks are
 * returned sorted by name, each with amount 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Inventory;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex
{
    public class RandomBroomstickCatalogDefinition : DynamicCatalogDefinition
    {
        private const uint BROOMSTICK_ITEM_CATEGORY_ID = 3204120313u;
        private const float COLOR_PICK_PROBABILITY = 0.5f;

        [field: SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int, true, true)]
        public int ThemePickCountGlobalVariableID { get; private set; }
        public int ThemePickCount => GlobalVariable.Get<int>(ThemePickCountGlobalVariableID);

        [SerializeField, HideInInspector]
        private List<string> _includedThemes;

        List<string> _selectedThemeKeys = new List<string>();
        Dictionary<BroomstickGrade, int> _themeCountByGrades = new Dictionary<BroomstickGrade, int>();

        protected override bool CreateSession(out List<CatalogItem> items, out ICatalogData catalogData)
        {
            // Without a merchant info row for this NPC ID, no session is created and both outputs
            // are null.
            if (ContentDatabaseHandler.QueryUniqueKeyTable<MerchantInfo>(kvp => kvp.Item1 == _npcID).FirstOrDefault() == null)
            {
                items = null;
                catalogData = null;

                Debug.LogError($"[{nameof(RandomBroomstickCatalogDefinition)}] '{_npcID}'는 잘못된 NPC ID 입니다.");
                return false;
            }

            var broomstickTable = ContentDatabaseHandler.GetTable<BroomstickDataTableAsset>();
            var broomstickThemeTable = ContentDatabaseHandler.GetTable<BroomstickThemeDataTableAsset>();
            var reformTable = ContentDatabaseHandler.GetTable<BroomstickColorReformTableAsset>();

            float sumOfGradeRarityRatio = broomstickTable.GradeRarityRatioSum;

            var potentialThemes = broomstickThemeTable.LookupTable.Values.Where(theme => _includedThemes.Contains(theme.Key));

            _themeCountByGrades.Clear();
            // Counts themes per grade so that a grade's weight can be split evenly among its
            // themes.
            foreach (var grouping in potentialThemes.GroupBy(theme => theme.Grade)) _themeCountByGrades[grouping.Key] = grouping.Count();

            _selectedThemeKeys.Clear();
            // Each theme's weight is its grade's rarity ratio divided by the ratio sum, then
            // divided by that grade's theme count. With ratios A=3 and B=1 (sum 4), two A themes
            // and one B theme, each A theme gets 0.375 and the B theme gets 0.25.
            _selectedThemeKeys.AddRange(RandomGridBuildingCatalogUtility.SelectRandom(
                potentialThemes,
                ThemePickCount,
                theme => broomstickTable.GetGradeRarityRatio(theme.Grade) / sumOfGradeRarityRatio / _themeCountByGrades[theme.Grade]
            ).Select(theme => theme.Key));
            var itemCategory = InventorySystemManager.GetItemCategory(BROOMSTICK_ITEM_CATEGORY_ID);
            // The tuple holds the definition, its Theme attribute or null, its Type attribute or
            // the default, and whether the reform table lists it as a source item. Definitions
            // without a theme, or with a theme that was not drawn, are dropped.
            var dictionary = InventorySystemManager.ItemDefinitionRegister.GetAll().Where(item => itemCategory.InherentlyContains(item.Category))
            .Select(item => (
                    item,
                    item.TryGetAttributeValue("Theme", out string theme) ? theme : null,
                    item.TryGetAttributeValue("Type", out BroomstickType type) ? type : default,
                    reformTable.IsSourceItem(item.ID)
            ))
            .Where(tuple => !string.IsNullOrEmpty(tuple.Item2) && _selectedThemeKeys.Contains(tuple.Item2))
            .GroupBy(tuple => tuple.Item2)
            .ToDictionary(group => group.Key, group =>
                {
                    var typeGroup = group.GroupBy(tuple => tuple.Item3);

                    // Each Type present in the theme is equally likely, however many items share
                    // it.
                    var pickedType = typeGroup.ElementAt(UnityEngine.Random.Range(0, typeGroup.Count())).Key;

                    var groupOfType = group.Where(tuple => tuple.Item3 == pickedType);

                    // Returns a reform source item when every candidate is one, or on a coin flip
                    // of COLOR_PICK_PROBABILITY when at least one source item exists.
                    if (groupOfType.All(tuple => tuple.Item4) || (groupOfType.Any(tuple => tuple.Item4) && UnityEngine.Random.value < COLOR_PICK_PROBABILITY))
                        return groupOfType.FirstOrDefault(tuple => tuple.Item4).item;


                    // Reached when this Type has no source item or the coin flip failed; one of
                    // the remaining items is then picked uniformly.
                    groupOfType = groupOfType.Where(tuple => !tuple.Item4);

                    return groupOfType.ElementAt(UnityEngine.Random.Range(0, groupOfType.Count())).item;
                }
            );

            // Sorting by name fixes the list order, and GetOrder reports positions in that order.
            items = dictionary
                .OrderBy(pair => pair.Value.name, System.StringComparer.InvariantCulture)
                .Select(pair => new CatalogItem(pair.Value, 1))
                .ToList();

            catalogData = new DynamicCatalogData(items);

            return true;
        }

        public void OnAfterDeserialize()
        {
        }

        public void OnBeforeSerialize()
        {
        }
    }
}
