/*
 * Jumps the agent Transform to Destination with DOTween's DOJump, using the given height, jump
 * count and duration. It stores the returned Sequence on the blackboard, sets its easing and
 * either ends at once or on completion.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using DG.Tweening;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/DOTween")]
    [Description("Agent에 점프 시킬 Transform을 넣고 각 파라미터를 세팅하면 DOTween의 DOJump를 수행하는 액션 태스크입니다.")]
    public class DOJump : ActionTask<Transform> {
        public BBParameter<Vector3> Destination;

        public BBParameter<float> Height;
        public BBParameter<int> JumpCount;
        public BBParameter<float> Duration;

        public BBParameter<Ease> EaseCurve;

        public BBParameter<bool> UseCustomCurve;
        public BBParameter<AnimationCurve> CustomCurve;

        public BBParameter<bool> WaitUntilFinished;
        
        public BBParameter<Sequence> JumpSequence;

        protected override void OnExecute() {
            var sequence = agent.DOJump(Destination.value, Height.value, JumpCount.value, Duration.value);
            // Stored before the easing and callback are set, so the blackboard holds the same
            // Sequence those calls change.
            JumpSequence.value = sequence;
            
            // When UseCustomCurve is true, the curve replaces EaseCurve and EaseCurve is ignored.
            if (UseCustomCurve.value) {
                sequence.SetEase(CustomCurve.value);
            } else {
                sequence.SetEase(EaseCurve.value);
            }

            if (WaitUntilFinished.value) {
                // The action stays running until the Sequence completes.
                sequence.OnComplete(EndAction);
            } else {
                EndAction();
            }
        }
    }
}
