/*
 * Condition task that is true when the agent Animator's current state on the chosen layer matches
 * the given state name.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Animation")]
    [Description("현재 플레이 중인 애니메이션 상태가 입력 받은 애니메이션 상태와 일치하는지 검사한다.")]
    public class CheckCurrentAnimationState : ConditionTask<Animator> {
        public BBParameter<string> AnimationStateName;
        public BBParameter<int> AnimationLayerIndex;
        private AnimatorStateInfo _currentAnimatorState;

        protected override string info {
            get {
                return string.Format(AnimationStateName.ShowMostUsefulBBParameterInfo() + " == CurrentAnimation");
            }
        }

        protected override bool OnCheck() {
            // Only the current state is read, not the next one during a transition, so a state
            // being transitioned into does not match until it becomes current.
            _currentAnimatorState = agent.GetCurrentAnimatorStateInfo(AnimationLayerIndex.value);
            return _currentAnimatorState.IsName(AnimationStateName.value);
        }
    }
}
