using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.ItemPoolingRule
{
    /// <summary>
    /// An item pool described by rules: starting from every item definition of the inventory database, each rule
    /// in order filters what the one before handed on.
    /// </summary>
    [Serializable]
    public class ItemPoolingRuleSet
    {
        [SerializeReference] private List<ItemPoolingRuleBase> _rules = new List<ItemPoolingRuleBase>();

        public IEnumerable<ItemDefinition> RequestPooledResult()
        {
            IEnumerable<ItemDefinition> result = InventorySystemManager.ItemDefinitionRegister.GetAll().ToList();
            foreach (var rule in _rules)
            {
                if (rule != null)
                    result = rule.Filter(result).ToList();
            }

            return result;
        }
    }
}
