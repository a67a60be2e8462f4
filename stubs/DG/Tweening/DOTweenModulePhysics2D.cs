// Stand-in for DG.Tweening.DOTweenModulePhysics2D (DOTween 2D physics module): move, jump and path tweens on Rigidbody2D.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModulePhysics2D
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOMove(this Rigidbody2D target, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Snap(DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Rigidbody2D target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Snap(DOTween.Axis(() => target.position, x => target.position = x, endValue, 0, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Rigidbody2D target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Snap(DOTween.Axis(() => target.position, x => target.position = x, endValue, 1, duration).SetTarget(target), snapping);
        /// <summary>
        /// snapping is ignored here, unlike DOTween, which rounds the jump to whole values.
        /// </summary>
        public static Sequence DOJump(this Rigidbody2D target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            ShortcutExtensions.Jump(() => target.position, x => target.position = x, endValue, jumpPower, numJumps, duration, target);

        /// <summary>
        /// pathMode, resolution and gizmoColor are ignored here, unlike DOTween, which uses them
        /// for orientation, curve detail and the editor path.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Rigidbody2D target, Vector2[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            ShortcutExtensions.PathTween(() => target.position, x => target.position = x, System.Array.ConvertAll(path, p => (Vector3)p), duration, pathType, target);

        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Rigidbody2D target, Vector2[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var tr = target.transform;
            var parent = tr.parent;
            return ShortcutExtensions.PathTween(() => parent == null ? tr.position : parent.InverseTransformPoint(tr.position),
                x => target.position = parent == null ? x : parent.TransformPoint(x), System.Array.ConvertAll(path, p => (Vector3)p), duration, pathType, target);
        }
    }
}
