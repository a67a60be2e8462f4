/*
 * Reads how many uses remain on one status effect held by a StatusEffectHandler agent. Output is
 * reset to int.MinValue first, so any failed lookup leaves that sentinel behind. When the handler
 * contains the definition, the applied StatusEffect instance is also stored in AppliedEffect, its
 * UsageCount goes to Output, and the action succeeds.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/StatusEffect")]
    [Description("StatusEffectHandler를 agent로 입력받아 변수로 입력한 StatusEffect의 남은 사용 횟수를 반환합니다.")]
    public class GetStatusEffectUsageCount : global::NodeCanvas.Framework.ActionTask<StatusEffectHandler>
    {
        [Name("상태 이상 효과")]
        public BBParameter<StatusEffectDefinition> TargetDefinition;
        [Name("사용 횟수")]
        public BBParameter<int> Output;
        [Name("적용된 상태 이상")]
        public BBParameter<StatusEffect> AppliedEffect;
        
        protected override string info
        {
            get
            {
                // In the editor the label is generic. At runtime it names which failure case
                // applies, or names the agent's parent object and the effect.
                if (Application.isPlaying == false)
                {
                    return "agent로 입력받은 StatusEffectHandler의 남은 사용 횟수를 반환합니다.";
                }

                if (agent == null)
                {
                    return "입력받은 agent가 null 이므로 Output으로 int.MinValue를 반환합니다.";
                }

                if (TargetDefinition.isNoneOrNull)
                {
                    return "입력받은 상태 이상 효과가 null 이므로 Output으로 int.MinValue를 반환합니다.";
                }
                return $"{agent.transform.FindObjectParent().name}에 적용된 {TargetDefinition.value.Name} 상태 효과의 남은 사용 횟수를 반환합니다.";
            }
        }
        protected override void OnExecute()
        {
            // Resetting before any check lets callers tell a failed lookup apart from a real
            // count, even if Output held an earlier value.
            Output.value = int.MinValue;
            
            // Any of the three conditions ends in Failure with AppliedEffect left unchanged; Get
            // is called only after Contains has confirmed the definition is present.
            if (agent == null || TargetDefinition.isNoneOrNull || agent.Contains(TargetDefinition.value) == false)
            {
                EndAction(false);
                return;
            }

            AppliedEffect.value = agent.Get(TargetDefinition.value);
            Output.value = AppliedEffect.value.UsageCount;
            EndAction(true);
        }
    }
}
