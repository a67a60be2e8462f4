/*
 * A selector whose condition is the result of a serialized global variable comparison.
 */
using TalviNex.GlobalVariables;
using UnityEngine;

namespace TalviNex
{
    public class FishPoolSelector_CheckGlobalVariable : FishPoolSelectorBase
    {
        [SerializeField] private GlobalVariableComparison _condition;
        
        public override bool IsConditionTrue() => _condition.Check();
    }
}
