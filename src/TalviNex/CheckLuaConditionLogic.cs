/*
 * Evaluates a Lua condition through the Dialogue System and runs one of two callable chains
 * depending on the result, passing the instigator along.
 */
using GameplayIngredients;
using GameplayIngredients.Logic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    [Callable("Logic", CallableAttribute.LogicUnderlineIconPath)]
    public class CheckLuaConditionLogic : LogicBase
    {
        /// <summary>
        /// Lua 조건문을 작성해주세요.
        /// </summary>
        public string LuaCondition = string.Empty;

        public Callable[] OnConditionTrue;
        public Callable[] OnConditionFalse;

        public override void Execute(GameObject instigator = null)
        {
            var callables = LuaConditionsAreTrue() ? OnConditionTrue : OnConditionFalse;
            Callable.Call(callables, instigator);
        }

        private bool LuaConditionsAreTrue()
        {
            bool isConditionEmpty = string.IsNullOrEmpty(LuaCondition);

            // A null or empty condition counts as false, so OnConditionFalse runs. Otherwise
            // Lua.IsTrue evaluates the text, and the dialogue debug info setting is passed with
            // it.
            return isConditionEmpty ? false : PixelCrushers.DialogueSystem.Lua.IsTrue(LuaCondition, DialogueDebug.logInfo);
        }
    }
}
