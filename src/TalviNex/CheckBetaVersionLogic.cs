/*
 * Runs the OnBeta callables, without an instigator, only when BuildVersionDistinguisher reports a
 * beta build, and does nothing otherwise.
 */
using GameplayIngredients;
using GameplayIngredients.Logic;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex
{
    public class CheckBetaVersionLogic : LogicBase
    {
        public Callable[] OnBeta;
            
        public override void Execute(GameObject instigator = null)
        {
            if (BuildVersionDistinguisher.CheckIfVersionIsBeta())
                Callable.Call(OnBeta);
        }
    }
}
