using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.ItemPoolingRule
{
    /// <summary>
    /// One step of an item pool: it narrows (or replaces) the item definitions handed on by the previous step.
    /// A rule that cannot prepare what it needs (e.g. a missing table) lets nothing through.
    /// </summary>
    [Serializable]
    public abstract class ItemPoolingRuleBase
    {
        public IEnumerable<ItemDefinition> Filter(IEnumerable<ItemDefinition> input)
        {
            if (PrepareBeforeFilter())
                return QueryFilteredItemDefinitions(input);

            Debug.LogWarning($"[{GetType().Name}] 아이템 풀 규칙을 준비하지 못해 결과가 비었습니다.");
            return Enumerable.Empty<ItemDefinition>();
        }

        protected virtual bool PrepareBeforeFilter() => true;

        protected abstract IEnumerable<ItemDefinition> QueryFilteredItemDefinitions(IEnumerable<ItemDefinition> input);
    }
}
