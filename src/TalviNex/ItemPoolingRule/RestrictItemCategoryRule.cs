/*
 * Keeps item definitions whose category falls under _targetCategory according to the Opsive
 * inventory category hierarchy check InherentlyContains.
 */
using Opsive.UltimateInventorySystem.Core;
////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
////////////////////////////////////////////////////////////////////////////

namespace TalviNex.ItemPoolingRule
{
    [Serializable]
    public class RestrictItemCategoryRule : ItemPoolingRuleBase
    {
        /// <summary>
        /// Has to be assigned, since IsMatching calls a method on it for every input item.
        /// </summary>
        [SerializeField] private ItemCategory _targetCategory;
        ////////////////////////////////////////////////////////////////////////
        protected override IEnumerable<ItemDefinition> QueryFilteredItemDefinitions(IEnumerable<ItemDefinition> input)
            => input.Where(IsMatching);
        private bool IsMatching(ItemDefinition item)
            => _targetCategory.InherentlyContains(item.Category, true);
    }
}
