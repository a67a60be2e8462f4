/*
 * Filters candidate item definitions down to those with a "PropID" attribute that the
 * colour-reform table either does not list or lists as a source item. PrepareBeforeFilter loads
 * the table into _reformTable, and IsSourceItem reads it for each item, so preparation has to run
 * before the query is enumerated.
 */
using TalviNex.Core.ContentDatabase;
////////////////////////////////////////////////////////////////////////////
using Opsive.UltimateInventorySystem.Core;
using System.Collections.Generic;
using System.Linq;
////////////////////////////////////////////////////////////////////////////

namespace TalviNex.ItemPoolingRule
{
    [System.Serializable]
    public class ExcludeGridBuildingColorReformPropRule : ItemPoolingRuleBase
    {
        /// <summary>
        /// Filled by PrepareBeforeFilter and only read afterwards by IsSourceItem.
        /// </summary>
        private GridBuildingColorReformTableAsset _reformTable;
        ////////////////////////////////////////////////////////////////////////
        protected override IEnumerable<ItemDefinition> QueryFilteredItemDefinitions(IEnumerable<ItemDefinition> input)
            => input.Where(IsSourceItem);
        protected override bool PrepareBeforeFilter()
        {
            _reformTable = ContentDatabaseHandler.GetTable<GridBuildingColorReformTableAsset>(
                nameof(GridBuildingColorReformTableAsset));

            // The table is returned through its type's implicit conversion to bool.
            return _reformTable;
        }
        ////////////////////////////////////////////////////////////////////////
        private bool IsSourceItem(ItemDefinition item)
        {
            // Items without a "PropID" attribute are never kept.
            if (!item.TryGetAttributeValue("PropID", out string prop, true))
                return false;

            uint id = item.ID;
            // An ID that is registered but not a source is dropped, while an unregistered ID
            // passes.
            return !_reformTable.IsRegistered(id) || _reformTable.IsSourceItem(id);
        }
    }
}
