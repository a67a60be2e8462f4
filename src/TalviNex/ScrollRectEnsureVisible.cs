/*
 * Scrolls a ScrollRect so that a given child rectangle ends up centred in its viewport.
 * CenterOnItem maps the item's centre into the content's local space, measures how far the view
 * must move from the top or left, and turns that into the ScrollRect's 0..1 normalised position on
 * each enabled axis.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// Scrolls its ScrollRect so that an item of the content sits in the middle of the view.
    /// </summary>
    public class ScrollRectEnsureVisible : MonoBehaviour
    {
        [SerializeField] private ScrollRect _scrollRect;

        private void Awake()
        {
            // Falls back to a ScrollRect on the same object when none is assigned in the
            // inspector.
            if (!_scrollRect) _scrollRect = GetComponent<ScrollRect>();
        }

        public void CenterOnItem(RectTransform target)
        {
            if (!_scrollRect || !target || !_scrollRect.content) return;

            var content = _scrollRect.content;
            // Without a viewport the ScrollRect's own rect stands in as the visible area.
            var viewport = _scrollRect.viewport ? _scrollRect.viewport : (RectTransform)_scrollRect.transform;
            // Goes through world space so the target can be nested at any depth under the content.
            Vector2 itemCenter = content.InverseTransformPoint(target.TransformPoint(target.rect.center));
            var contentRect = content.rect;
            var viewSize = viewport.rect.size;

            if (_scrollRect.vertical)
            {
                var scrollable = contentRect.height - viewSize.y;
                // When the content fits in the view there is nothing to scroll, and the position
                // is left alone.
                if (scrollable > 0f)
                {
                    // Example: content height 1000, view 400, scrollable 600; an item centred 500
                    // below the top gives fromTop 500 - 200 = 300 and position 1 - 300/600 = 0.5.
                    var fromTop = contentRect.yMax - itemCenter.y - viewSize.y / 2f;
                    // Vertical normalised position runs from 0 at the bottom to 1 at the top,
                    // hence the inversion; Clamp01 holds items near either end at the limit.
                    _scrollRect.verticalNormalizedPosition = Mathf.Clamp01(1f - fromTop / scrollable);
                }
            }

            if (_scrollRect.horizontal)
            {
                var scrollable = contentRect.width - viewSize.x;
                if (scrollable > 0f)
                {
                    var fromLeft = itemCenter.x - contentRect.xMin - viewSize.x / 2f;
                    // Horizontal position runs from 0 at the left, so no inversion is needed.
                    _scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(fromLeft / scrollable);
                }
            }
        }
    }
}
