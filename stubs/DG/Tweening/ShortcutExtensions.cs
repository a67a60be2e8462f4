// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): tween shortcuts on Transform, Material and components.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static T Snap<T>(T t, bool snapping) where T : Tweener
        {
            if (t is TweenerCore<Vector3, Vector3, VectorOptions> v) { v.snapping = snapping; v.plugOptions.snapping = snapping; }
            if (t is TweenerCore<Vector2, Vector2, VectorOptions> v2) { v2.snapping = snapping; v2.plugOptions.snapping = snapping; }
            if (t is TweenerCore<float, float, FloatOptions> f) { f.snapping = snapping; f.plugOptions.snapping = snapping; }
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Snap(DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Snap(DOTween.Axis(() => target.position, x => target.position = x, endValue, 0, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Snap(DOTween.Axis(() => target.position, x => target.position = x, endValue, 1, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            Snap(DOTween.Axis(() => target.position, x => target.position = x, endValue, 2, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Snap(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Snap(DOTween.Axis(() => target.localPosition, x => target.localPosition = x, endValue, 0, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Snap(DOTween.Axis(() => target.localPosition, x => target.localPosition = x, endValue, 1, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration).SetTarget(target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) =>
            DOTween.Axis(() => target.localScale, x => target.localScale = x, endValue, 0, duration).SetTarget(target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.Axis(() => target.localScale, x => target.localScale = x, endValue, 1, duration).SetTarget(target);
        /// <summary>
        /// This tweens eulerAngles as a plain Vector3 and takes no RotateMode. DOTween's DORotate
        /// and DOLocalRotate return TweenerCore&lt;Quaternion, Vector3, QuaternionOptions&gt; and
        /// handle the rotation as a Quaternion.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration).SetTarget(target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration).SetTarget(target);

        /// <summary>
        /// snapping is ignored here and in DOLocalJump, unlike DOTween, which applies it. The jump
        /// is one linear tween whose lerp adds a parabolic Y offset, not DOTween's separate eased
        /// axis tweens. For example, with numJumps 2 at f = 0.25, jf is 0.5 and the offset is
        /// jumpPower.
        /// </summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(() => target.position, x => target.position = x, endValue, jumpPower, numJumps, duration, target);
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(() => target.localPosition, x => target.localPosition = x, endValue, jumpPower, numJumps, duration, target);

        internal static Sequence Jump(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, object target)
        {
            if (numJumps < 1) numJumps = 1;
            var t = DOTween.To(getter, setter, endValue, duration).SetEase(Ease.Linear);
            t.lerp = (a, b, f) =>
            {
                var p = a + (b - a) * f;
                float jf = f * numJumps % 1;
                if (f >= 1) jf = 0;
                p.y += jumpPower * 4 * jf * (1 - jf);
                return p;
            };
            return DOTween.Sequence().SetTarget(target).Append(t);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);

        /// <summary>
        /// randomness is ignored here, while DOTween uses it to vary the shake direction.
        /// strength.z is never used, and all offsets are drawn once from UnityEngine.Random when
        /// the tween is made.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            var t = DOTween.To(() => target.localPosition, x => target.localPosition = x, Vector3.zero, duration).SetEase(Ease.Linear).SetTarget(target);
            t.toEnd = null;
            t.add = null;
            t.snapping = snapping;
            int steps = Mathf.Max(1, (int)(vibrato * duration));
            var offsets = new Vector3[steps + 1];
            for (int i = 0; i < steps; i++)
            {
                float k = fadeOut ? 1 - (float)i / steps : 1;
                offsets[i] = new Vector3(Random.Range(-1f, 1f) * strength.x, Random.Range(-1f, 1f) * strength.y, 0) * k;
            }
            t.lerp = (a, b, f) =>
            {
                f -= Mathf.Floor(f);
                if (f <= 0 || f >= 1) return a;
                float s = f * steps;
                int i = (int)s;
                var from = i == 0 ? Vector3.zero : offsets[i - 1];
                return a + from + (offsets[i] - from) * (s - i);
            };
            return t;
        }

        /// <summary>
        /// pathMode, resolution and gizmoColor are ignored here and in DOLocalPath, where DOTween
        /// uses them to orient, subdivide and draw the path.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            PathTween(() => target.position, x => target.position = x, path, duration, pathType, target);
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            PathTween(() => target.localPosition, x => target.localPosition = x, path, duration, pathType, target);

        internal static TweenerCore<Vector3, Path, PathOptions> PathTween(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] waypoints, float duration, PathType pathType, object target)
        {
            var t = new TweenerCore<Vector3, Path, PathOptions>(getter, setter, new Path(pathType, waypoints), duration) { distance = (a, p) => p.Length(a) };
            int waypoint = -1;
            t.lerp = (a, p, f) =>
            {
                f = Mathf.Clamp01(f);
                int index = p.WaypointIndex(a, f);
                if (index != waypoint) { waypoint = index; t.onWaypointChange?.Invoke(index); }
                return p.Evaluate(a, f);
            };
            t.target = target;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration) =>
            DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, float duration) =>
            DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration) =>
            DOTween.To(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration).SetTarget(target);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);
        public static int DOPause(this Component target) => DOTween.Pause(target);
        public static int DOPlay(this Component target) => DOTween.Play(target);
    }
}
