/*
 * Changes move speed by adding to the Multiplier of a MultipliedFloatGroup found on the subject or
 * its ancestors. The definition asset supplies the default amount, and the effect uses args[0]
 * instead when it is given. Start adds the amount and End subtracts the same amount. Effects
 * therefore stack additively, and each End undoes only its own share.
 */
using System.Linq;
using UnityEngine;
// ReSharper disable ClassNeverInstantiated.Local

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/MoveSpeedControlStatusEffectDefinition", order = -700)]
    public class MoveSpeedControlStatusEffectDefinition : StatusEffectDefinition
    {
        public float DefaultMultipliedMoveSpeed;
        
        public override StatusEffect Create(
            StatusEffect.GiverType typeOfGiver,
            object objectOfGiver,
            float? duration,
            int? usageCount,
            params object[] args)
        {
            return new MoveSpeedControlStatusEffect(
                this,
                typeOfGiver,
                objectOfGiver,
                duration,
                usageCount,
                args);
        }

        private class MoveSpeedControlStatusEffect : StatusEffect
        {
            private MultipliedFloatGroup _multipliedFloatGroup;
            /// <summary>
            /// Must not change between Start and End, or End removes a different amount than Start
            /// added.
            /// </summary>
            public float MultipliedMoveSpeed;

            public MoveSpeedControlStatusEffect()
            {
            }

            public MoveSpeedControlStatusEffect(
                MoveSpeedControlStatusEffectDefinition definition,
                GiverType typeOfGiver,
                object objectOfGiver,
                float? duration,
                int? usageCount,
                params object[] args) : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
            {
                // args[0] must be a boxed float or null/absent, and any other boxed type throws on
                // the cast.
                MultipliedMoveSpeed = (float?)args.ElementAtOrDefault(0) ?? definition.DefaultMultipliedMoveSpeed;
            }

            public override bool Start(StatusEffectHandler subject)
            {
                // GetComponentInParent checks the handler's own GameObject before its ancestors.
                _multipliedFloatGroup = subject.GetComponentInParent<MultipliedFloatGroup>();
                if (_multipliedFloatGroup == null)
                {
                    Debug.LogWarning($"[상태 효과] {subject.name}({subject.GetInstanceID()})에게 {nameof(MultipliedFloatGroup)}이 없습니다.");
                    // Returning false reports that the effect could not start.
                    return false;
                }

                // Example: a Multiplier of 1 with an amount of -0.3 gives 0.7 while the effect is
                // active, and End takes the same -0.3 back out, restoring 1.
                _multipliedFloatGroup.Multiplier += MultipliedMoveSpeed;
                return true;
            }

            public override void End(StatusEffectHandler subject)
            {
                _multipliedFloatGroup.Multiplier -= MultipliedMoveSpeed;
            }
        }
    }
}
