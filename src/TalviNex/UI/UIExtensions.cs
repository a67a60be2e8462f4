using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI
{
    public static class UIExtensions
    {
        /// <summary>
        /// Sets the label's text; with keepOpeningTags the rich-text tags that open its current text (its colour, size,
        /// ...) stay in front of the new text.
        /// </summary>
        public static void SetText(this TMP_Text label, string text, bool keepOpeningTags)
        {
            var current = label.text ?? string.Empty;
            int end = 0;
            while (keepOpeningTags && end < current.Length && current[end] == '<' && current.IndexOf('>', end) is int close && close > end)
                end = close + 1;
            label.text = current.Substring(0, end) + text;
        }

        /// <summary>
        /// Scrolls along the axis so the target (a child of the content) sits in the middle of the viewport, as
        /// far as the content allows.
        /// </summary>
        public static void ScrollToCenter(this ScrollRect scrollRect, RectTransform target, RectTransform.Axis axis)
        {
            float? normalized = CenteredPosition(scrollRect, target, axis);
            if (!normalized.HasValue) return;
            if (axis == RectTransform.Axis.Horizontal) scrollRect.horizontalNormalizedPosition = normalized.Value;
            else scrollRect.verticalNormalizedPosition = normalized.Value;
        }

        /// <summary>
        /// Glides over the duration to where ScrollToCenter would jump, on each axis the scroll rect scrolls.
        /// </summary>
        public static Tweener ScrollToCenterWithTween(this ScrollRect scrollRect, RectTransform target, float duration)
        {
            Vector2 from = scrollRect.normalizedPosition, to = from;
            if (scrollRect.horizontal) to.x = CenteredPosition(scrollRect, target, RectTransform.Axis.Horizontal) ?? from.x;
            if (scrollRect.vertical) to.y = CenteredPosition(scrollRect, target, RectTransform.Axis.Vertical) ?? from.y;
            return DOVirtual.Float(0f, 1f, duration, t => scrollRect.normalizedPosition = Vector2.Lerp(from, to, t)).SetTarget(scrollRect);
        }

        static float? CenteredPosition(ScrollRect scrollRect, RectTransform target, RectTransform.Axis axis)
        {
            var viewport = scrollRect.viewport ? scrollRect.viewport : (RectTransform)scrollRect.transform;
            int i = (int)axis;
            float hidden = scrollRect.content.rect.size[i] - viewport.rect.size[i];
            if (hidden <= 0f) return null;

            // Distance of the target's middle from the content's start (its left or top edge).
            float offset = axis == RectTransform.Axis.Horizontal ? target.anchoredPosition.x : -target.anchoredPosition.y;
            float normalized = Mathf.Clamp01((offset - viewport.rect.size[i] / 2f) / hidden);
            return axis == RectTransform.Axis.Horizontal ? normalized : 1f - normalized;
        }
    }
}
