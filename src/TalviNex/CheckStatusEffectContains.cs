/*
 * Checks whether a status effect handler holds the listed status effects and runs the true or
 * false callable chain. Or needs at least one of them and And needs every one.
 */
using GameplayIngredients;
using GameplayIngredients.Logic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    [Callable("Logic", CallableAttribute.LogicUnderlineIconPath)]
    public class CheckStatusEffectContains : LogicBase
    {
        public enum Type
        {
            Or,
            And
        }

        public Type OperatorType;
        public StatusEffectDefinition[] StatusEffects;

        public Callable[] OnConditionTrue;
        public Callable[] OnConditionFalse;

        public override void Execute(GameObject instigator = null)
        {
            // With no instigator, the object tagged Player is used instead, and that object is
            // also the one passed to the chosen chain.
            instigator = instigator ? instigator : GameObject.FindWithTag("Player");
            var statusEffectHandler = StatusEffectUtility.GetStatusEffectHandler(instigator);
            bool result = false;

            // Without a handler the result stays false. With an empty StatusEffects array, Or
            // gives false and And gives true.
            if (statusEffectHandler != null)
            {
                result = OperatorType switch
                {
                    Type.Or => StatusEffects.Any(statusEffectHandler.Contains),
                    Type.And => StatusEffects.All(statusEffectHandler.Contains),
                    _ => false,
                };
            }

            Callable.Call(result ? OnConditionTrue : OnConditionFalse, instigator);
        }
    }
}
