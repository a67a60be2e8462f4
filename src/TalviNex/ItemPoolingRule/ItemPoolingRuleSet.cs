using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.ItemPoolingRule
{
    /// <summary>
    /// A pool of item definitions: every definition of the inventory database, narrowed by the
    /// rules in order.
    /// </summary>
    [Serializable]
    public class ItemPoolingRuleSet
    {
        [SerializeReference] private ItemPoolingRuleBase[] _rules = new ItemPoolingRuleBase[0];

        public IEnumerable<ItemDefinition> RequestPooledResult()
        {
            IEnumerable<ItemDefinition> result = InventorySystemManager.ItemDefinitionRegister.GetAll().ToArray();
            foreach (var rule in _rules)
            {
                if (rule != null)
                {
                    result = rule.Filter(result).ToArray();
                }
            }

            return result;
        }
    }
}
