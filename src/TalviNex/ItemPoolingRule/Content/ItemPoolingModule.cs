/*
 * Unity component that forwards pooled item definition requests to a rule set assigned in the
 * inspector.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.ItemPoolingRule.Content
{
    public class ItemPoolingModule : MonoBehaviour
    {
        [SerializeField] private ItemPoolingRuleSet _ruleSet;

        /// <summary>
        /// Throws NullReferenceException when no rule set is assigned.
        /// </summary>
        public IEnumerable<ItemDefinition> RequestPooledResult() => 
            _ruleSet.RequestPooledResult();
    }
}
