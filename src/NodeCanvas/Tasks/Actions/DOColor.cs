/*
 * Tweens the agent SpriteRenderer's color to EndColor over Duration with the chosen ease, and
 * publishes the tween through the Tween parameter so other tasks can reach it.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

using NodeCanvas.Framework;

using ParadoxNotion.Design;

using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ TalviNex/DOTween")]

    [Description("Agent에 SpriteRenderer를 입력하면 DOTween의 DOColor를 수행하는 액션 태스크입니다.")]
    public class DOColor : ActionTask<SpriteRenderer>
    {
        public BBParameter<Color> EndColor;
        public BBParameter<float> Duration;
        public BBParameter<Ease> Ease;
        public BBParameter<bool> WaitUntilFinished;
        public BBParameter<Tween> Tween;

        protected override void OnExecute()
        {
            TweenerCore<Color, Color, ColorOptions> tweenCore = agent.DOColor(EndColor.value, Duration.value);
            tweenCore.SetEase(Ease.value);
            Tween.SetValue(tweenCore);
            // When waiting, the task stays running until the tween's completion callback ends it;
            // otherwise it ends at once while the tween keeps playing.
            if (WaitUntilFinished.value)
            {
                tweenCore.OnComplete(EndAction);
            }
            else
            {
                EndAction();
            }
        }
    }
}
