/*
 * Ignores the input and always returns the serialized _itemDefinitions array, so the rule fixes
 * the pool to a list set in the inspector.
 */
using Opsive.UltimateInventorySystem.Core;
////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////////////////////

namespace TalviNex.ItemPoolingRule
{
    [Serializable]
    public class FixedItemDefinitionListRule : ItemPoolingRuleBase
    {
        [SerializeField] private ItemDefinition[] _itemDefinitions;
        ////////////////////////////////////////////////////////////////////////
        protected override IEnumerable<ItemDefinition> QueryFilteredItemDefinitions(IEnumerable<ItemDefinition> input)
            => _itemDefinitions;
    }
}
