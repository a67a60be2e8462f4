using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI
{
    public static class UIExtensions
    {
        /// <summary>
        /// Scrolls along the axis so the target (a child of the content) sits in the middle of the viewport, as
        /// far as the content allows.
        /// </summary>
        public static void ScrollToCenter(this ScrollRect scrollRect, RectTransform target, RectTransform.Axis axis)
        {
            var viewport = scrollRect.viewport ? scrollRect.viewport : (RectTransform)scrollRect.transform;
            int i = (int)axis;
            float hidden = scrollRect.content.rect.size[i] - viewport.rect.size[i];
            if (hidden <= 0f) return;

            // Distance of the target's middle from the content's start (its left or top edge).
            float offset = axis == RectTransform.Axis.Horizontal ? target.anchoredPosition.x : -target.anchoredPosition.y;
            float normalized = Mathf.Clamp01((offset - viewport.rect.size[i] / 2f) / hidden);
            if (axis == RectTransform.Axis.Horizontal) scrollRect.horizontalNormalizedPosition = normalized;
            else scrollRect.verticalNormalizedPosition = 1f - normalized;
        }
    }
}
