/*
 * Keeps items whose prop asset belongs to the theme chosen in _themeGUID. The item's "PropID"
 * attribute is looked up in PropDatabase, and the asset's ThemeGuid is compared directly. Items
 * with no attribute or with an unknown prop are dropped, and no info table is needed.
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
    public class RestrictGridBuildingThemeRule : ItemPoolingRuleBase
    {
        [SerializeField, GridBuildingThemeSelector] private string _themeGUID;
        ////////////////////////////////////////////////////////////////////////
        protected override IEnumerable<ItemDefinition> QueryFilteredItemDefinitions(IEnumerable<ItemDefinition> input)
            => input.Where(IsMatching);
        ////////////////////////////////////////////////////////////////////////
        private bool IsMatching(ItemDefinition item)
        {
            // Items without a "PropID" attribute are never kept.
            if (!item.TryGetAttributeValue("PropID", out string prop, true))
                return false;

            if (!PropDatabase.TryGet(prop, out var asset))
                return false;

            // A string comparison that is ordinal and case-sensitive, so GUIDs must match exactly.
            return asset.ThemeGuid == _themeGUID;
        }
    }
}
