// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): tween settings, callbacks and sequence building.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t) where T : Tween => SetAutoKill(t, true);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { if (t != null) t.id = objectId; return t; }
        public static T SetId<T>(this T t, string stringId) where T : Tween { if (t != null) t.stringId = stringId; return t; }
        public static T SetId<T>(this T t, int intId) where T : Tween { if (t != null) t.intId = intId; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        /// <summary>
        /// SetLink returns the tween unchanged in this stub, so destroying the GameObject does not
        /// kill the tween, unlike DOTween, which links the two and kills the tween on destroy by
        /// default.
        /// </summary>
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween => t;

        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, DOTween.defaultLoopType);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.startupDone && t.playedOnce && t.isSequenced) return t;
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            if (t is Sequence == false && t.isSequenced) t.loops = System.Math.Max(1, t.loops);
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.easeType = ease; t.customEase = null; }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null) { t.easeType = ease; t.easeOvershootOrAmplitude = overshoot; t.customEase = null; }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null) { t.easeType = ease; t.easeOvershootOrAmplitude = amplitude; t.easePeriod = period; t.customEase = null; }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null && animCurve != null) { t.easeType = Ease.INTERNAL_Custom; t.customEase = animCurve.Evaluate; }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null) return t;
            t.delay = delay;
            t.delayComplete = delay <= 0;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween => SetRelative(t, true);
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (t != null && !t.startupDone) t.isRelative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween => SetSpeedBased(t, true);
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { if (t != null && !t.startupDone) t.isSpeedBased = isSpeedBased; return t; }

        /// <summary>
        /// Here the update type falls back to UpdateType.Normal, and the next overload falls back
        /// to false; DOTween uses DOTween.defaultUpdateType and DOTween.defaultTimeScaleIndependent
        /// instead.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => SetUpdate(t, UpdateType.Normal, isIndependentUpdate);
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween => SetUpdate(t, updateType, false);

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) { t.updateType = updateType; t.isIndependentUpdate = isIndependentUpdate; }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { if (t != null) t.onWaypointChange = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || t == null) return s;
            s.lastAppendStart = s.duration;
            return s.Insert(s.duration, t);
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (s == null || t == null || !t.active || t.isSequenced) return s;
            s.Shift(t.FullDuration);
            s.lastAppendStart = 0;
            return s.Insert(0, t);
        }

        public static Sequence Join(this Sequence s, Tween t) => s == null || t == null ? s : s.Insert(s.lastAppendStart, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s == null || t == null) return s;
            s.lastAppendStart = atPosition;
            return s.Insert(atPosition, t);
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null) s.duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null) s.Shift(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.AddCallback(s.duration, callback);
            return s;
        }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.AddCallback(0, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null) s.AddCallback(atPosition, callback);
            return s;
        }

        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t) where TPlugOptions : struct, IPlugOptions => From(t, false);

        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, bool isRelative) where TPlugOptions : struct, IPlugOptions
        {
            if (t != null && t.active && !t.startupDone) t.SetFrom(isRelative);
            return t;
        }

        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, T1 fromValue, bool setImmediately = true, bool isRelative = false) where TPlugOptions : struct, IPlugOptions
        {
            if (t != null && t.active && !t.startupDone) t.SetFromValue(isRelative && t.add != null ? (T1)(object)t.add(t.getter(), (T2)(object)fromValue) : fromValue, setImmediately);
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> From(this TweenerCore<Color, Color, ColorOptions> t, float fromAlphaValue, bool setImmediately = true, bool isRelative = false)
        {
            if (t == null || !t.active || t.startupDone) return t;
            var c = t.getter();
            c.a = isRelative ? c.a + fromAlphaValue : fromAlphaValue;
            t.SetFromValue(c, setImmediately);
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> SetOptions(this TweenerCore<float, float, FloatOptions> t, bool snapping)
        {
            if (t != null) { t.plugOptions.snapping = snapping; t.snapping = snapping; }
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, bool snapping)
        {
            if (t != null) { t.plugOptions.snapping = snapping; t.snapping = snapping; }
            return t;
        }

        /// <summary>
        /// lockPosition and lockRotation are ignored in this stub, while DOTween stores them as the
        /// path options' position and rotation lock axes.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            if (t != null) { t.plugOptions.isClosedPath = closePath; t.endValue.isClosed = closePath; }
            return t;
        }
    }
}
