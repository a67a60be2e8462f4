/*
 * A food-type definition creates effects that scale how much Fatigue is consumed. The effect reads
 * its percentage from args[0] or from the definition default of 50. As a fatigue modifier, only
 * its consume hook changes a value, multiplying it by percent/100. End calls Dispose, which sets a
 * flag that stays set.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    public class ReduceFatigueUsageStatusEffectDefinition : FoodStatusEffectDefinition
    {
        public float DefaultReduceUsagePercent = 50f;
        
        public override StatusEffect Create(StatusEffect.GiverType typeOfGiver, object objectOfGiver, float? duration, int? usageCount, params object[] args)
        {
            return new ReduceFatigueUsageStatusEffect(this, typeOfGiver, objectOfGiver, duration, usageCount, args);
        }

        /// <summary>
        /// Returns the asset default, not a value overridden through args.
        /// </summary>
        protected override float GetEffectValue() => DefaultReduceUsagePercent;
    }
    
    public class ReduceFatigueUsageStatusEffect : StatusEffect, IFatigueValueModifier, IDisposable
    {
        /// <summary>
        /// default for int is 0.
        /// </summary>
        public int Priority => default;
        public bool IsDisposed => _disposed;
        
        private bool _disposed;
        private readonly float _reduceUsageMultiplyValue;

        public override string ToString() => $"{nameof(ReduceFatigueUsageStatusEffect)}(" +
                                             $"ReduceUsage : {_reduceUsageMultiplyValue})";

        public ReduceFatigueUsageStatusEffect(ReduceFatigueUsageStatusEffectDefinition definition, GiverType typeOfGiver, object objectOfGiver, float? duration, int? usageCount, params object[] args) : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
        {
            _reduceUsageMultiplyValue = CastParameter(args,0 , definition.DefaultReduceUsagePercent);
        }

        public override void End(StatusEffectHandler subject) => Dispose();

        /// <summary>
        /// Only Fatigue targets are accepted.
        /// </summary>
        public bool PredicateApplyTarget(IStatusEffectAppliable appliable) => appliable is Fatigue;

        public void ModifyConsume(RecoverableValue owner, ref float currentConsumeValue)
        {
            // Example: a consume of 8 with the default 50 becomes 8 × 0.5 = 4. A percent of 100
            // leaves it unchanged, and 0 removes consumption entirely.
            currentConsumeValue = currentConsumeValue * (_reduceUsageMultiplyValue / 100f);
        }

        public void Dispose() => _disposed = true;

        /// <summary>
        /// This hook and the two below are empty, so max, recover and limit values stay as they
        /// are.
        /// </summary>
        public void ModifyAdditionalMaxValue(RecoverableValue owner, ref float additionalMaxModifierValue)
        {
        }

        public void ModifyRecover(RecoverableValue owner, ref float currentRecoverValue)
        {
        }

        public void ModifyAdditionalLimitMaxValue(RecoverableValue owner, ref float additionalLimitMaxModifierValue)
        {
        }
    }
}
