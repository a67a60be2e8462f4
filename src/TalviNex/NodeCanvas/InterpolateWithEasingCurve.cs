/*
 * Tweens a blackboard float from Start to Destination over Duration with DOTween, writing each
 * step into SaveAs. The tween is stored in Tween so other tasks can reach it.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Math")]
    [ParadoxNotion.Design.Description("입력받은 실수 구간, 시간, 변화율 곡선을 기반으로 보간된 실수값을 반환하는 액션 태스크")]
    public class InterpolateWithEasingCurve : global::NodeCanvas.Framework.ActionTask
    {
        public global::NodeCanvas.Framework.BBParameter<float> Start;
        public global::NodeCanvas.Framework.BBParameter<float> Destination;
        public global::NodeCanvas.Framework.BBParameter<float> Duration;
        public global::NodeCanvas.Framework.BBParameter<Ease> EasingCurve;
        public bool UseCustomCurve;
        [ParadoxNotion.Design.ShowIf("UseCustomCurve", 1)]
        public global::NodeCanvas.Framework.BBParameter<AnimationCurve> CustomCurve;
        public global::NodeCanvas.Framework.BBParameter<float> SaveAs;
        public global::NodeCanvas.Framework.BBParameter<TweenerCore<float, float, FloatOptions>> Tween;
        public bool WaitUntilFinished;

        #region NodeMethod
        protected override void OnExecute()
        {
            // SaveAs is reset first because the tween's getter reads it as the starting value.
            SaveAs.value = Start.value;
            Tween.value = DOTween.To(() => SaveAs.value, x => SaveAs.value = x, Destination.value, Duration.value);
            // When UseCustomCurve is set, the custom curve replaces the Ease value.
            if (UseCustomCurve == true)
                Tween.value.SetEase(CustomCurve.value);
            else
                Tween.value.SetEase(EasingCurve.value);
            // Without waiting, the action ends at once while the tween keeps writing SaveAs; with
            // waiting, it ends when the tween completes.
            if (WaitUntilFinished == true)
                Tween.value.OnComplete(EndAction);
            else
                EndAction();
        }
        #endregion
    }
}
