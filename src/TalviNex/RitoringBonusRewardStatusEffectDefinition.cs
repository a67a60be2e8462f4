/*
 * Defines an asset-menu definition for a food effect that holds an integer quantity, and the
 * marker effect class its Create builds. The definition passes its own construction arguments
 * straight through, and the effect keeps nothing beyond its base state.
 */
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/RitoringBonusRewardStatusEffectDefinition", order = -700)]
    public class RitoringBonusRewardStatusEffectDefinition : FoodStatusEffectDefinition
    {
        public int RitoringBonusRewardQuantity = default;
        
        public override StatusEffect Create(StatusEffect.GiverType typeOfGiver, object objectOfGiver, float? duration,
            int? usageCount, params object[] args)
        {
            return new RitoringBonusRewardStatusEffect(this, typeOfGiver, objectOfGiver, duration, usageCount, args);
        }

        /// <summary>
        /// The int field is widened to float for reporting; left at its default it reports 0.
        /// </summary>
        protected override float GetEffectValue() => RitoringBonusRewardQuantity;
    }

    /// <summary>
    /// Marker effect; the quantity is read from the definition, not stored on the instance.
    /// </summary>
    public class RitoringBonusRewardStatusEffect : StatusEffect
    {
        public override string ToString() => $"{nameof(RitoringBonusRewardStatusEffect)}";

        public RitoringBonusRewardStatusEffect(RitoringBonusRewardStatusEffectDefinition definition, GiverType typeOfGiver, object objectOfGiver, float? duration, int? usageCount, params object[] args) : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
        {
        }
    }
}
