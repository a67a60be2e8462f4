/*
 * Moves the agent Transform with DOTween toward either a fixed Vector3 or another Transform's
 * position. It applies speed-based timing and easing, stores the tween on the blackboard, and ends
 * either at once or when the move completes.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using DG.Tweening;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/DOTween")]
    [Description("Agent에 이동 시킬 Transform을 넣고 각 파라미터를 세팅하면 DOTween의 DOMove를 수행하는 액션 태스크입니다.")]
    public class DOMove : ActionTask<Transform> {
        /// <summary>
        /// Controls both which position of DestinationTransform is read and whether DOLocalMove or
        /// DOMove runs.
        /// </summary>
        public bool UseLocalPosition = false;

        public bool UseTransform = false;
        /// <summary>
        /// The inspector shows Destination while UseTransform is false and DestinationTransform
        /// while it is true.
        /// </summary>
        [ShowIf(nameof(UseTransform), 0)]
        public BBParameter<Vector3> Destination;
        [ShowIf(nameof(UseTransform), 1)]
        public BBParameter<Transform> DestinationTransform;
        public BBParameter<float> Duration;
        /// <summary>
        /// With speed-based timing on, DOTween reads Duration as units per second, so 2 over a
        /// distance of 6 takes 3 seconds.
        /// </summary>
        public bool UseSpeedBase = false;
        public BBParameter<Ease> Ease = DG.Tweening.Ease.Linear;
        public bool UseCustomCurve = false;
        [ShowIf("UseCustomCurve", 1)]
        public BBParameter<AnimationCurve> CustomCurve;

        public bool WaitUntilFinish = false;
        public BBParameter<Tween> Tween;

        protected override void OnExecute() {
            // The destination transform is read once here, so a later move of that transform does
            // not change the target. Its localPosition is relative to its own parent.
            Vector3 dest = UseTransform ? (UseLocalPosition
                           ? DestinationTransform.value.localPosition
                           : DestinationTransform.value.position)
                                        : Destination.value;
            var tween = UseLocalPosition
                        ? agent.DOLocalMove(dest, Duration.value)
                        : agent.DOMove(dest, Duration.value);

            tween.SetSpeedBased(UseSpeedBase);
            // A custom curve overrides the Ease parameter.
            if (UseCustomCurve) {
                tween.SetEase(CustomCurve.value);
            } else {
                tween.SetEase(Ease.value);
            }
            
            Tween.SetValue(tween);

            if (WaitUntilFinish) {
                tween.OnComplete(EndAction);
            } else {
                EndAction();
            }
        }
    }
}
