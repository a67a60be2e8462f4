/*
 * Defines a status effect that adds no behaviour of its own. It passes its definition, giver,
 * duration, usage count and arguments to StatusEffect, and reports only its class name.
 */
using UnityEngine;

namespace TalviNex
{
    public class ForceSleepShieldStatusEffect : StatusEffect
    {
        public override string ToString() => $"{nameof(ForceSleepShieldStatusEffect)}";

        /// <summary>
        /// All state, including duration and usage count, lives in the base StatusEffect.
        /// </summary>
        public ForceSleepShieldStatusEffect(
            ForceSleepShieldStatusEffectDefinition definition,
            GiverType typeOfGiver,
            object objectOfGiver,
            float? duration,
            int? usageCount,
            params object[] args) : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
        {
        }
    }
}
