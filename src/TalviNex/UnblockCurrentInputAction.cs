/*
 * Calls GameInputManager.UnblockInputActionMap each time it is executed, ignoring the instigator.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;

namespace TalviNex
{
    public class UnblockCurrentInputAction : ActionBase
    {
        public override void Execute(GameObject instigator = null)
        {
            GameInputManager.UnblockInputActionMap();
        }
    }
}
