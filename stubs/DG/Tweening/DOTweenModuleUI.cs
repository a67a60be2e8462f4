// Stand-in for DG.Tweening.DOTweenModuleUI (DOTween UI module): tweens on Graphic, Image, CanvasGroup and RectTransform.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) =>
            DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) =>
            DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration) =>
            DOTween.To(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration).SetTarget(target);

        /// <summary>
        /// This stub returns a Vector3 tweener here and in DOAnchorPosX, DOAnchorPosY and
        /// DOSizeDelta. DOTween returns TweenerCore&lt;Vector2, Vector2, VectorOptions&gt; for
        /// these, so a caller that stores the result as the Vector2 type compiles against only one
        /// of the two.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Snap(DOTween.To(() => (Vector3)target.anchoredPosition, x => target.anchoredPosition = x, (Vector3)endValue, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Snap(DOTween.Axis(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, 0, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Snap(DOTween.Axis(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, 1, duration).SetTarget(target), snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Snap(DOTween.To(() => (Vector3)target.sizeDelta, x => target.sizeDelta = x, (Vector3)endValue, duration).SetTarget(target), snapping);
    }
}
