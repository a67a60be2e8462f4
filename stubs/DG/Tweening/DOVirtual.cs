// Stand-in for DG.Tweening.DOVirtual (DOTween): tweens on values with no target, delayed calls, eased values.
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }

        public static Tweener Int(int from, int to, float duration, TweenCallback<int> onVirtualUpdate)
        {
            int v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }

        public static Tweener Vector3(Vector3 from, Vector3 to, float duration, TweenCallback<Vector3> onVirtualUpdate)
        {
            var v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }

        public static Tweener Color(Color from, Color to, float duration, TweenCallback<Color> onVirtualUpdate)
        {
            var v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }

        /// <summary>
        /// Overshoot and period are fixed here at 1.70158 and 0. DOTween reads its global default
        /// ease settings instead, so changing those defaults does not reach this overload.
        /// </summary>
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType) =>
            from + (to - from) * EaseManager.Evaluate(easeType, lifetimePercentage, 1, 1.70158f, 0);

        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType, float overshoot) =>
            from + (to - from) * EaseManager.Evaluate(easeType, lifetimePercentage, 1, overshoot, 0);

        public static float EasedValue(float from, float to, float lifetimePercentage, AnimationCurve easeCurve) =>
            from + (to - from) * easeCurve.Evaluate(lifetimePercentage);

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback).SetUpdate(UpdateType.Normal, ignoreTimeScale);
    }
}
