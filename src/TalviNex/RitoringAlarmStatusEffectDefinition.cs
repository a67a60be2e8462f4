/*
 * A food-type definition asset creates an effect that only carries its definition, giver, duration
 * and usage count. The effect adds no behaviour of its own.
 */
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/RitoringAlarmStatusEffectDefinition", order = -700)]
    public class RitoringAlarmStatusEffectDefinition : FoodStatusEffectDefinition 
    {
        public override StatusEffect Create(StatusEffect.GiverType typeOfGiver, object objectOfGiver, float? duration,
            int? usageCount, params object[] args)
        {
            return new RitoringAlarmStatusEffect(this, typeOfGiver, objectOfGiver, duration, usageCount, args);
        }

        /// <summary>
        /// Reports 0 because the effect carries no numeric value.
        /// </summary>
        protected override float GetEffectValue() => 0f;
    }

    public class RitoringAlarmStatusEffect : StatusEffect
    {
        public override string ToString() => $"{nameof(RitoringAlarmStatusEffect)}";

        public RitoringAlarmStatusEffect(RitoringAlarmStatusEffectDefinition definition, GiverType typeOfGiver, object objectOfGiver, float? duration, int? usageCount, params object[] args) : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
        {
        }
    }
}
