// Stand-in for DG.Tweening.DOTween (DOTween): creates tweens, keeps the active ones and advances them each frame.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static bool useSafeMode = true;
        public static float timeScale = 1;

        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _runner;

        internal static DOTweenComponent Runner
        {
            get
            {
                if (_runner == null)
                {
                    var go = new GameObject("[DOTween]");
                    Object.DontDestroyOnLoad(go);
                    _runner = go.AddComponent<DOTweenComponent>();
                }
                return _runner;
            }
        }

        internal static void Register(Tween t)
        {
            _ = Runner;
            _tweens.Add(t);
        }

        internal static void Update(UpdateType type, float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active || t.isSequenced || t.updateType != type) continue;
                t.Tick((t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * timeScale);
            }
            _tweens.RemoveAll(t => !t.active || t.isSequenced);
        }

        internal static void KillTween(Tween t, bool complete)
        {
            if (!t.active) return;
            if (complete && !t.isComplete)
            {
                if (t.EnsureStarted()) t.GotoTime(t.loops < 0 ? t.Elapsed : t.duration * t.loops);
                if (!t.active) return;
            }
            t.active = false;
            t.isPlaying = false;
            if (t is Sequence s)
                foreach (var c in s.children) { c.tween.sequenceParent = null; KillTween(c.tween, false); }
            t.onKill?.Invoke();
        }

        static bool Matches(Tween t, object targetOrId) =>
            targetOrId != null && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId) || targetOrId is string s && t.stringId == s || targetOrId is int i && t.intId == i);

        static List<Tween> Find(object targetOrId)
        {
            var r = new List<Tween>();
            foreach (var t in _tweens) if (t.active && !t.isSequenced && Matches(t, targetOrId)) r.Add(t);
            return r;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Find(targetOrId);
            foreach (var t in found) KillTween(t, complete);
            return found.Count;
        }

        public static int KillAll(bool complete = false)
        {
            var found = _tweens.FindAll(t => t.active && !t.isSequenced);
            foreach (var t in found) KillTween(t, complete);
            return found.Count;
        }

        /// <summary>
        /// withCallbacks is ignored here, unlike DOTween, which uses it to choose whether a
        /// Sequence's internal callbacks fire on completion.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Complete();
            return found.Count;
        }

        public static int Pause(object targetOrId)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Pause();
            return found.Count;
        }

        public static int Play(object targetOrId)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Play();
            return found.Count;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) =>
            Find(targetOrId).Exists(t => !alsoCheckIfIsPlaying || t.isPlaying);

        public static Sequence Sequence() => new Sequence();

        public static Sequence Sequence(object target)
        {
            var s = new Sequence();
            s.target = target;
            return s;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration)
            { lerp = (a, b, t) => a + (b - a) * t, add = (a, b) => a + b, distance = (a, b) => Mathf.Abs(b - a), toEnd = a => a, snap = Mathf.Round };

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration)
            { lerp = (a, b, t) => (int)System.Math.Round(a + (b - a) * t), add = (a, b) => a + b, distance = (a, b) => System.Math.Abs(b - a), toEnd = a => a };

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration)
            { lerp = (a, b, t) => a + (b - a) * t, add = (a, b) => a + b, distance = (a, b) => (b - a).magnitude, toEnd = a => a, snap = v => new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) };

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration)
            { lerp = (a, b, t) => a + (b - a) * t, add = (a, b) => a + b, distance = (a, b) => (b - a).magnitude, toEnd = a => a, snap = v => new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) };

        /// <summary>
        /// Color tweens get no distance here, so Startup leaves a speed-based color tween with its
        /// speed as its duration, unlike DOTween, which converts it.
        /// </summary>
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration)
            { lerp = (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t), add = (a, b) => a + b, toEnd = a => a };

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var c = getter();
            var t = To(getter, col => { var x = getter(); x.a = col.a; setter(x); }, new Color(c.r, c.g, c.b, endValue), duration);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Axis(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float endValue, int axis, float duration)
        {
            var t = To(getter, v => setter(With(getter(), axis, Get(v, axis))), With(Vector3.zero, axis, endValue), duration);
            t.toEnd = null;
            t.add = (a, b) => With(a, axis, Get(a, axis) + endValue);
            t.lerp = (a, b, f) => With(a, axis, Get(a, axis) + (Get(b, axis) - Get(a, axis)) * f);
            t.distance = (a, b) => Mathf.Abs(Get(b, axis) - Get(a, axis));
            return t;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static Vector3 With(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
            return v;
        }
    }
}
