/*
 * Checks whether the Animator's current state on a chosen layer has ended, reading fresh state
 * info on each check. It succeeds once a non-looping state's normalized time reaches 1, or when
 * the fraction of the current loop is within FloatingPoint of 1.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Animation")]
    [Description("현재 재생 중인 애니메이션 상태가 끝났는지 검사합니다.\n" +
        "애니메이션 재생 시간은 노멀라이즈하여 0부터 1까지의 재생 시점을 가지는데, 1이 되면 끝났다고 판단합니다.\n" +
        "이때, 재생 속도나 기타 환경적 요인으로 완전히 1이 아닌 0.98, 0.99 등의 값을 가질 수 있습니다.\n" +
        "이러한 값까지 판단하기 위해 FloatingPoint를 부여합니다.")]
    public class CheckCurrentAnimationHasEnded : ConditionTask<Animator> {
        public BBParameter<int> LayerIndex = 0;
        /// <summary>
        /// With 0.05, progress of 0.95 or more counts as ended; at 1, any progress does, since 1 -
        /// 1 leaves a threshold of 0.
        /// </summary>
        [SliderField(0.05f, 1)]
        public float FloatingPoint = 0.05f;
        private AnimatorStateInfo _animatorStateInfo;

        protected override string info => $"현재 재생 중인 애니메이션이 끝났는지(끝에 가까운지) 판단합니다.";

        protected override bool OnCheck() {
            _animatorStateInfo = agent.GetCurrentAnimatorStateInfo(LayerIndex.value);
            // The modulo keeps only the current loop's progress, so looping clips count as ended
            // near the end of every loop, e.g. 2.97 gives 0.97.
            if ((!_animatorStateInfo.loop && _animatorStateInfo.normalizedTime >= 1f) ||
                _animatorStateInfo.normalizedTime % 1f >= 1f - FloatingPoint) {
                return true;
            }
            else {
                return false;
            }
        }
    }
}
