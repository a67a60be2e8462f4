/*
 * Fades the agent SpriteRenderer's alpha to EndValue with DOTween and stores the tween on the
 * blackboard. It then either finishes at once or stays running until the fade completes.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using DG.Tweening;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/DOTween")]
    [Description("Agent에 SpriteRenderer를 입력하면 DOTween의 DOFade를 수행하는 액션 태스크입니다.")]
    public class DOFade : ActionTask<SpriteRenderer> {
        public BBParameter<float> EndValue;
        public BBParameter<float> Duration;
        public BBParameter<Ease> Ease;
        public BBParameter<bool> WaitUntilFinished;

        public BBParameter<Tween> Tween;

        protected override void OnExecute() {
            var tween = agent.DOFade(EndValue.value, Duration.value)
                             .SetEase(Ease.value);

            // The tween is stored before the wait choice, so other tasks can reach it even after
            // this action has ended.
            Tween.SetValue(tween);

            if (WaitUntilFinished.value) {
                // EndAction becomes the completion callback, so the node stays running for the
                // whole fade.
                tween.OnComplete(EndAction);
            } else {
                EndAction();
            }
        }
    }
}
