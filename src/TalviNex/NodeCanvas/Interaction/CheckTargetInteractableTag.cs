/*
 * A condition on an Interactor agent that passes when the agent has a target whose interaction
 * type shares a bit with a blackboard flag filter, saving that target to another blackboard
 * variable.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Interaction;
using UnityEngine;

namespace TalviNex.NodeCanvas.Interaction
{
    [Category("✫ TalviNex/Interaction")]
    [Description("현재 Interactor가 가진 Target의 Tag가 변수와 일치하는지 검사합니다.")]
    public class CheckTargetInteractableTag : ConditionTask<TalviNex.Interaction.Interactor>
    {
        public BBParameter<InteractionTypeFilter> CompareTag;
        public BBParameter<Interactable> SaveInteractableAs;

        protected override string info => $"{agentInfo}TargetInteractable의 태그 == {CompareTag}";

        protected override bool OnCheck()
        {
            if (agent.TargetInteractable == null)
            {
                return false;
            }
            
            if (agent.TargetInteractable != null)
            {
                // The target is saved before the tag test, so it is kept even when the test then
                // fails.
                SaveInteractableAs.value = agent.TargetInteractable;
            }
            
            // An empty filter never matches; filter bits 0b0110 against type 0b0100 give 0b0100,
            // so true.
            return CompareTag.value != 0 &&
                   (CompareTag.value & (InteractionTypeFilter)agent.TargetInteractable.InteractionType) > 0;
        }
    }
}
