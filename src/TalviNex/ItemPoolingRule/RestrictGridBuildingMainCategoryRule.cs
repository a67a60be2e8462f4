/*
 * Keeps items whose prop belongs to a sub-category under the selected grid-building main category.
 * PrepareBeforeFilter loads the info table first, and IsMatching then follows this chain per item:
 * "PropID" attribute, then PropDatabase asset, then sub-category info, then its main category
 * GUID. A missing link at any step drops the item.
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
    public class RestrictGridBuildingMainCategoryRule : ItemPoolingRuleBase
    {
        /// <summary>
        /// Compared against the sub-category's MainCategoryGUID with string ==, which is ordinal
        /// and case-sensitive.
        /// </summary>
        [SerializeField, GridBuildingMainCategorySelector(false)] private string _mainCategoryGUID;
        /// <summary>
        /// Set in PrepareBeforeFilter and read by IsMatching, so preparation has to happen before
        /// filtering.
        /// </summary>
        private GridBuildingInfoTableAsset _gridBuildingInfoTable;
        ////////////////////////////////////////////////////////////////////////
        protected override IEnumerable<ItemDefinition> QueryFilteredItemDefinitions(IEnumerable<ItemDefinition> input)
            => input.Where(IsMatching);
        protected override bool PrepareBeforeFilter()
        {
            _gridBuildingInfoTable = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>(
                nameof(GridBuildingInfoTableAsset));

            // The table is returned through its type's implicit conversion to bool.
            return _gridBuildingInfoTable;
        }
        ////////////////////////////////////////////////////////////////////////
        private bool IsMatching(ItemDefinition item)
        {
            if (!item.TryGetAttributeValue("PropID", out string prop, true))
                return false;

            if (!PropDatabase.TryGet(prop, out var asset))
                return false;

            // Main categories are reached only through the sub-category, because the prop asset
            // carries just its SubCategoryGUID.
            GridBuildingSubCategoryInfo info = _gridBuildingInfoTable.GetSubCategoryInfo(asset.SubCategoryGUID);
            // A sub-category GUID that is unknown to the table yields null, and the item is then
            // excluded rather than thrown on.
            if (info is null)
                return false;

            return info.MainCategoryGUID == _mainCategoryGUID;
        }
    }
}
