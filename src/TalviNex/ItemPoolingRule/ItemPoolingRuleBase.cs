using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.ItemPoolingRule
{
    /// <summary>
    /// One step of an item pool: takes the item definitions left by the steps before and keeps
    /// (or gives) the ones it wants.
    /// </summary>
    [Serializable]
    public abstract class ItemPoolingRuleBase
    {
        /// <summary>
        /// A rule that cannot get ready (a table missing) leaves the pool empty.
        /// </summary>
        public IEnumerable<ItemDefinition> Filter(IEnumerable<ItemDefinition> input)
        {
            return PrepareBeforeFilter() ? QueryFilteredItemDefinitions(input) : Array.Empty<ItemDefinition>();
        }

        protected virtual bool PrepareBeforeFilter() => true;

        protected abstract IEnumerable<ItemDefinition> QueryFilteredItemDefinitions(IEnumerable<ItemDefinition> input);
    }
}
