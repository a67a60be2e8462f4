/*
 * Overwrites the duration of a status effect that is already on the target, then refreshes the
 * target's handler. It stops quietly if there is no handler or the effect is not present.
 */
using System;
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;

namespace TalviNex
{
    [Callable("Action")]
    public class StatusEffectDurationChangeAction : ActionBase
    {
        [SerializeField]
        private StatusEffectDefinition _definition;
        [SerializeField]
        private float _duration;

        public override void Execute(GameObject instigator = null)
        {
            // Unity's bool conversion treats both a null and a destroyed instigator as false,
            // which makes the Player-tagged object the fallback.
            StatusEffectHandler handler = StatusEffectUtility.GetStatusEffectHandler(instigator ? instigator : GameObject.FindWithTag("Player"));
            if (handler == null)
                return;
            
            var statusEffect = handler.Get(_definition);
            if (statusEffect is null) 
                return;
            
            statusEffect.Duration = _duration;
            
            // Refresh runs only after the new duration has been written.
            handler.Refresh();
        }
    }
}
