/*
 * Keeps items whose prop's theme has exactly the rarity set in _targetRarity. PrepareBeforeFilter
 * loads the grid-building info table, and IsMatching resolves each item through its "PropID"
 * attribute, the PropDatabase asset and the theme info. Every failed lookup excludes the item.
 */
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
////////////////////////////////////////////////////////////////////////////
using Opsive.UltimateInventorySystem.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
////////////////////////////////////////////////////////////////////////////

namespace TalviNex.ItemPoolingRule
{
    [Serializable]
    public class RestrictGridBuildingRarityRule : ItemPoolingRuleBase
    {
        /// <summary>
        /// Needs an exact match, so a theme of any other rarity is dropped.
        /// </summary>
        [SerializeField] private GridBuildingThemeRarity _targetRarity;
        private GridBuildingInfoTableAsset _gridBuildingInfoTable;
        ////////////////////////////////////////////////////////////////////////
        protected override IEnumerable<ItemDefinition> QueryFilteredItemDefinitions(IEnumerable<ItemDefinition> input)
            => input.Where(IsMatching);
        /// <summary>
        /// Has to run before QueryFilteredItemDefinitions is enumerated, because IsMatching reads
        /// _gridBuildingInfoTable.
        /// </summary>
        protected override bool PrepareBeforeFilter()
        {
            _gridBuildingInfoTable = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>(
                nameof(GridBuildingInfoTableAsset));

            return _gridBuildingInfoTable;
        }
        ////////////////////////////////////////////////////////////////////////
        private bool IsMatching(ItemDefinition item)
        {
            if (!item.TryGetAttributeValue("PropID", out string prop, true))
                return false;

            // A PropID that PropDatabase does not know excludes the item.
            if (!PropDatabase.TryGet(prop, out var asset))
                return false;

            GridBuildingThemeInfo info = _gridBuildingInfoTable.GetThemeInfo(asset.ThemeGuid);
            // The theme GUID on the asset may have no entry in the table, and such items are
            // excluded.
            if (info is null)
                return false;

            return info.Rarity == _targetRarity;
        }
    }
}
