/*
 * Defines a stun effect that carries the name of an animation state. The definition asset holds a
 * default name, and the effect uses args[0] instead when it is given. The effect only stores the
 * name and adds no Start or End behaviour.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using Random = UnityEngine.Random;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/StunStatusEffectDefinition", order = -700)]
    public class StunStatusEffectDefinition : StatusEffectDefinition
    {
        public string DefaultStunAnimationStateName = "Standing";
        
        public override StatusEffect Create(StatusEffect.GiverType typeOfGiver, object objectOfGiver, float? duration,
            int? usageCount, params object[] args)
        {
            return new StunStatusEffect(this, typeOfGiver, objectOfGiver, duration, usageCount, args);
        }

        public class StunStatusEffect : StatusEffect
        {
            public readonly string StunAnimationStateName;
            
            public StunStatusEffect(StatusEffectDefinition definition, GiverType typeOfGiver, object objectOfGiver, float? duration, int? usageCount, params object[] args) 
                : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
            {
                // The constructor accepts any definition, and with a definition of another type
                // the name stays null.
                if (definition is StunStatusEffectDefinition stunDefinition)
                {
                    // args[0] must be a string or null, and a non-null value of another type
                    // throws InvalidCastException.
                    StunAnimationStateName = (string)args.ElementAtOrDefault(0) ?? stunDefinition.DefaultStunAnimationStateName;
                }
            }
        }
    }
}
