/*
 * A food-type definition asset creates effects that scale how much Fatigue recovers. The
 * definition holds a default percentage, and Create builds an effect that reads its own percentage
 * from args[0] or falls back to that default. While the effect is active it acts as a fatigue
 * modifier, and only its recover hook changes a value: it multiplies the incoming recovery by
 * percent/100. End calls Dispose, which sets a flag that nothing clears.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/IncreaseFatigueRecoverStatusEffectDefinition", order = -700)]
    public class IncreaseFatigueRecoverStatusEffectDefinition : FoodStatusEffectDefinition
    {
        public float DefaultIncreaseRecoverPercent = 1f;

        public override StatusEffect Create(
            StatusEffect.GiverType typeOfGiver,
            object objectOfGiver,
            float? duration,
            int? usageCount,
            params object[] args)
        {
            return new IncreaseFatigueRecoverStatusEffect(
                this,
                typeOfGiver,
                objectOfGiver,
                duration,
                usageCount,
                args);
        }

        /// <summary>
        /// Reports the asset default, not any per-instance value passed through args.
        /// </summary>
        protected override float GetEffectValue() => DefaultIncreaseRecoverPercent;
    }
    
    public class IncreaseFatigueRecoverStatusEffect : StatusEffect, IFatigueValueModifier, IDisposable
    {
        public int Priority => default;
        public bool IsDisposed => _disposed;
        
        private bool _disposed;
        private readonly float _increaseRecoverMultiplyValue;

        public override string ToString() => $"{nameof(IncreaseFatigueRecoverStatusEffect)}(" +
                                             $"IncreaseRecover : {_increaseRecoverMultiplyValue})";

        public IncreaseFatigueRecoverStatusEffect(
            IncreaseFatigueRecoverStatusEffectDefinition definition,
            GiverType typeOfGiver,
            object objectOfGiver,
            float? duration,
            int? usageCount,
            params object[] args) : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
        {
            // args[0] overrides the asset default for this instance only.
            _increaseRecoverMultiplyValue = CastParameter(args,0 , definition.DefaultIncreaseRecoverPercent);
        }

        public override void End(StatusEffectHandler subject) => Dispose();

        /// <summary>
        /// Accepts only Fatigue targets and rejects any other appliable.
        /// </summary>
        public bool PredicateApplyTarget(IStatusEffectAppliable appliable) => appliable is Fatigue;

        /// <summary>
        /// Explicit implementation, reachable only through the interface. Example: a recovery of 20
        /// with a percent of 150 becomes 20 × 1.5 = 30, and with the default of 1 it becomes 20 ×
        /// 0.01 = 0.2.
        /// </summary>
        void IRecoverableValueModifier.ModifyRecover(RecoverableValue owner, ref float currentRecoverValue)
        {
            currentRecoverValue = currentRecoverValue * (_increaseRecoverMultiplyValue / 100f);
        }

        public void Dispose() => _disposed = true;

        /// <summary>
        /// This hook and the two below are empty, so max, consume and limit values pass through
        /// unchanged.
        /// </summary>
        public void ModifyAdditionalMaxValue(RecoverableValue owner, ref float additionalMaxModifierValue)
        {
        }

        void IRecoverableValueModifier.ModifyConsume(RecoverableValue owner, ref float currentConsumeValue)
        {
        }

        public void ModifyAdditionalLimitMaxValue(RecoverableValue owner, ref float additionalLimitMaxModifierValue)
        {
        }
    }
}
