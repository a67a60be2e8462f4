/*
 * Provides a food-type definition asset and the effect it creates, which carries a drop
 * probability. Create passes the definition and arguments to the effect. The effect's constructor
 * takes args[0] when it is given and otherwise uses the asset default of 5. The effect only stores
 * the value in DropProbability, and nothing in these classes applies it.
 */
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/IncreaseSpecialNormalCollectDropProbabilityStatusEffectDefinition", order = -700)]
    public class IncreaseSpecialNormalCollectDropProbabilityStatusEffectDefinition : FoodStatusEffectDefinition
    {
        public float DefaultDropProbability = 5f;
        
        public override StatusEffect Create(
            StatusEffect.GiverType typeOfGiver,
            object objectOfGiver,
            float? duration,
            int? usageCount,
            params object[] args)
        {
            return new IncreaseSpecialNormalCollectDropProbabilityStatusEffect(
                this,
                typeOfGiver,
                objectOfGiver,
                duration,
                usageCount,
                args);
        }

        /// <summary>
        /// Returns the asset default even when an effect instance was given a different value.
        /// </summary>
        protected override float GetEffectValue() => DefaultDropProbability;
    }

    public class IncreaseSpecialNormalCollectDropProbabilityStatusEffect : StatusEffect
    {
        /// <summary>
        /// Set once in the constructor, and the private setter keeps other code from changing it
        /// afterwards.
        /// </summary>
        public float DropProbability { get; private set; }
        
        public IncreaseSpecialNormalCollectDropProbabilityStatusEffect(
            IncreaseSpecialNormalCollectDropProbabilityStatusEffectDefinition definition,
            GiverType typeOfGiver,
            object objectOfGiver,
            float? duration,
            int? usageCount,
            params object[] args) : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
        {
            DropProbability = CastParameter(args, 0, definition.DefaultDropProbability);
        }
    }
}
