/*
 * Applies a one-time change to a character's maximum fatigue. The definition asset holds the
 * default amount, and Create builds a private effect that reads its amount from args[0] or falls
 * back to that default. Start finds the Fatigue component under the subject's object parent and
 * passes the amount to RecoverMaxFatigue.
 */
using UnityEngine;
using TalviNex.Utility;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/RecoverMaxFatigueStatusEffectDefinition", order = -700)]
    public class RecoverMaxFatigueStatusEffectDefinition : FoodStatusEffectDefinition
    {
        public float DefaultRecoverAmount = 30f;

        public override StatusEffect Create(StatusEffect.GiverType typeOfGiver, object objectOfGiver, float? duration,
            int? usageCount, params object[] args)
        {
            return new RecoverMaxFatigueStatusEffect(this, typeOfGiver, objectOfGiver, duration, usageCount, args);
        }

        protected override float GetEffectValue() => DefaultRecoverAmount;

        private class RecoverMaxFatigueStatusEffect : StatusEffect
        {
            public float RecoverAmount { get; private set; }

            public RecoverMaxFatigueStatusEffect(RecoverMaxFatigueStatusEffectDefinition definition,
                GiverType typeOfGiver, object objectOfGiver, float? duration, int? usageCount, params object[] args) :
                base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
            {
                RecoverAmount = CastParameter(args, 0, definition.DefaultRecoverAmount);
                // Overrides whatever duration the caller passed, after the base constructor has
                // already taken it.
                Duration = 0;
            }

            public override bool Start(StatusEffectHandler subject)
            {
                // Searches downward from the object found by FindObjectParent, so Fatigue may sit
                // on a sibling or a child of the handler.
                var fatigue = subject.transform.FindObjectParent().GetComponentInChildren<Fatigue>();
                if (fatigue == null)
                {
                    // Reports failure when no Fatigue exists in that hierarchy.
                    return false;
                }

                fatigue.RecoverMaxFatigue(RecoverAmount, true);
                return true;
            }
        }
    }
}
