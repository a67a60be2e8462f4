// Stand-in for DG.Tweening.DOTweenAnimation (DOTween Pro): a component that builds one tween from its serialized settings and plays it.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, PunchPosition, PunchRotation, PunchScale, ShakePosition, ShakeRotation, ShakeScale, CameraAspect, CameraBackgroundColor, CameraFieldOfView, CameraOrthoSize, CameraPixelRect, CameraRect, UIWidthHeight, FillAmount }

        public bool isActive = true, autoGenerate = true, autoPlay = true, autoKill = true, isRelative, isFrom, isIndependentUpdate;
        public float delay, duration = 1;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public string id = "";
        public UpdateType updateType;
        public AnimationType animationType;
        public Component target;
        public bool optionalBool0;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = Color.white;
        public UnityEvent onStart, onPlay, onUpdate, onStepComplete, onComplete, onRewind;
        [System.NonSerialized] public Tween tween;

        void Awake()
        {
            if (isActive && autoGenerate) CreateTween(false, autoPlay);
        }

        void OnDestroy()
        {
            if (tween != null && tween.active) tween.Kill();
            tween = null;
        }

        public void CreateTween() => CreateTween(false, true);

        public void CreateTween(bool regenerateIfExists, bool andPlay = true)
        {
            if (tween != null && tween.active)
            {
                if (!regenerateIfExists) return;
                tween.Kill();
            }
            var tr = target != null ? target.transform : transform;
            var go = tr.gameObject;
            Tweener t = null;
            switch (animationType)
            {
                case AnimationType.Move: t = tr.DOMove(endValueV3, duration, optionalBool0); break;
                case AnimationType.LocalMove: t = tr.DOLocalMove(endValueV3, duration, optionalBool0); break;
                case AnimationType.Rotate: t = tr.DORotate(endValueV3, duration); break;
                case AnimationType.LocalRotate: t = tr.DOLocalRotate(endValueV3, duration); break;
                case AnimationType.Scale: t = tr.DOScale(optionalBool0 ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration); break;
                case AnimationType.ShakePosition: t = tr.DOShakePosition(duration, endValueV3); break;
                case AnimationType.Color:
                    if (go.TryGetComponent(out SpriteRenderer sr)) t = sr.DOColor(endValueColor, duration);
                    else if (go.TryGetComponent(out Graphic g)) t = g.DOColor(endValueColor, duration);
                    break;
                case AnimationType.Fade:
                    if (go.TryGetComponent(out CanvasGroup cg)) t = cg.DOFade(endValueFloat, duration);
                    else if (go.TryGetComponent(out SpriteRenderer sr2)) t = sr2.DOFade(endValueFloat, duration);
                    else if (go.TryGetComponent(out Graphic g2)) t = g2.DOFade(endValueFloat, duration);
                    break;
                case AnimationType.FillAmount:
                    if (go.TryGetComponent(out Image img)) t = img.DOFillAmount(endValueFloat, duration);
                    break;
                case AnimationType.UIWidthHeight:
                    if (tr is RectTransform rt) t = rt.DOSizeDelta(optionalBool0 ? new Vector2(endValueFloat, endValueFloat) : endValueV2, duration);
                    break;
            }
            // Types without a case above, such as Text, the punches, ShakeRotation, ShakeScale and
            // the camera ones, give no tween in this stub, unlike DOTween Pro, which builds one
            // for each.
            if (t == null) return;
            if (isRelative) t.SetRelative();
            t.SetTarget(this).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetUpdate(updateType, isIndependentUpdate);
            if (easeType == Ease.INTERNAL_Custom && easeCurve != null) t.SetEase(easeCurve); else t.SetEase(easeType);
            if (!string.IsNullOrEmpty(id)) t.SetId(id);
            // isFrom is applied only to Vector3 tweens here, unlike DOTween Pro, which makes any
            // of its tween types run from the end value.
            if (isFrom && t is Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> v) v.From(isRelative);
            t.OnStart(() => onStart?.Invoke()).OnPlay(() => onPlay?.Invoke()).OnUpdate(() => onUpdate?.Invoke())
                .OnStepComplete(() => onStepComplete?.Invoke()).OnComplete(() => onComplete?.Invoke()).OnRewind(() => onRewind?.Invoke());
            tween = t;
            if (!andPlay) t.Pause();
        }

        public void DOPlay() => DOTween.Play(this);
        public void DOPlayBackwards() { if (tween != null) tween.PlayBackwards(); }
        public void DOPlayForward() { if (tween != null) tween.PlayForward(); }
        public void DOPause() => DOTween.Pause(this);
        public void DOTogglePause() { if (tween != null) tween.TogglePause(); }
        public void DORewind() { if (tween != null) tween.Rewind(); }

        public void DORestart() => DORestart(false);

        public void DORestart(bool fromHere)
        {
            if (tween == null || !tween.active) { CreateTween(true, true); return; }
            if (fromHere && tween is Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> v) v.startupDone = false;
            tween.Restart();
        }

        public void DOComplete() => DOTween.Complete(this);
        public void DOKill() { DOTween.Kill(this); tween = null; }
    }
}
