/*
 * Copies the animation state name from a stun status effect into the blackboard. Any other effect
 * type only logs a warning and leaves the name unchanged, and the action ends the same way in both
 * cases.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/StatusEffect")]
    public class GetStunStatusEffectAnimationStateName : ActionTask
    {
        public BBParameter<StatusEffect> StatusEffect;
        public BBParameter<string> StunAnimationStateName;
        protected override void OnExecute()
        {
           if (StatusEffect.value is StunStatusEffectDefinition.StunStatusEffect stunStatusEffect)
           {
               StunAnimationStateName.value = stunStatusEffect.StunAnimationStateName;
           }
           else
           {
               // This path reads DefinitionName from the effect, so it expects StatusEffect to
               // hold a value.
               Debug.LogWarning($"[상태 효과] 상태 효과 '{StatusEffect.value.DefinitionName}'은(는) StunStatusEffect 타입이 아닙니다!");
           }
           EndAction();
        }
    }
}
