/*
 * A context view that scrolls a vertical ScrollRect so the most recently selected child sits
 * centered in the viewport. OnSelect only records the child and sets a pending flag. LateUpdate
 * does the work after layout has run: it forces a canvas update, measures how far the content
 * overflows the viewport and how far the child's center is from the viewport's center, then shifts
 * verticalNormalizedPosition. The flag is cleared once handled, or when the content fits, the
 * child is gone, or no shift is needed. It stays set while any scroll reference is missing.
 */
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;

namespace TalviNex.UI.Quest.Views
{
    public class QuestScrollContextUIView : ContextUIView
    {
        [SerializeField]
        private UnityEngine.UI.ScrollRect _scrollRect;

        [SerializeField]
        private RectTransform _viewportRectTransform;

        [SerializeField]
        private RectTransform _contentRectTransform;

        private ContextableUIView _lastSelectedChild;
        private bool _pendingCentering;

        protected override void OnSelect(ContextableUIView sender, bool isAlreadySelected)
        {
            base.OnSelect(sender, isAlreadySelected);
            _lastSelectedChild = sender;
            // Centering waits until LateUpdate, so layout changes caused by the selection settle
            // before anything is measured.
            _pendingCentering = true;
        }

        private void LateUpdate()
        {
            if (!_pendingCentering)
            {
                return;
            }

            if (!_scrollRect || !_viewportRectTransform || !_contentRectTransform)
            {
                return;
            }

            if (!_lastSelectedChild)
            {
                _pendingCentering = false;
                return;
            }

            // Forces the canvases to update so the rects measured below reflect this frame's
            // layout.
            Canvas.ForceUpdateCanvases();

            float overflow = GetOverflow();
            // When the content is no taller than the viewport there is nothing to scroll.
            if (overflow <= Mathf.Epsilon)
            {
                _pendingCentering = false;
                return;
            }

            float delta = CalculateDelta();
            if (Mathf.Approximately(delta, 0f))
            {
                _pendingCentering = false;
                return;
            }

            // One full normalized unit equals overflow pixels. For example, content 1000 and
            // viewport 400 give an overflow of 600. A child center 120 above the viewport center
            // gives a shift of 120 / 600 = 0.2, moving the position from 0.5 to 0.7. Higher values
            // scroll toward the top.
            float normalizedShiftPerUnit = 1f / overflow;
            float targetNormalized = _scrollRect.verticalNormalizedPosition + (delta * normalizedShiftPerUnit);
            // Clamping keeps the position in range, so children near either edge stop at the top
            // or bottom instead of reaching the center.
            _scrollRect.verticalNormalizedPosition = Mathf.Clamp01(targetNormalized);
            _pendingCentering = false;
        }

        private float GetOverflow()
        {
            // Content height is measured in viewport space, so any scale between the content and
            // the viewport is included.
            Rect contentRect = GetViewportSpaceRect(_contentRectTransform);
            float contentHeight = contentRect.height;
            float viewportHeight = _viewportRectTransform.rect.height;

            return contentHeight - viewportHeight;
        }

        private float CalculateDelta()
        {
            var selectedRect = _lastSelectedChild.GetComponent<RectTransform>();
            Rect childRect = GetViewportSpaceRect(selectedRect);

            Rect viewportRect = _viewportRectTransform.rect;
            // The viewport's center is taken in its own local space, the same space
            // GetViewportSpaceRect returns for the child.
            float viewportCenter = viewportRect.yMin + (viewportRect.height / 2);

            var childCenter = childRect.yMin + childRect.height / 2;
            return childCenter - viewportCenter;
        }

        /// <summary>
        /// Maps the rect's min and max corners through world space into the viewport's local space,
        /// and builds a new rect from the mapped points.
        /// </summary>
        private Rect GetViewportSpaceRect(RectTransform rectTransform)
        {
            var worldCornerRect = new Rect
            {
                min = rectTransform.TransformPoint(rectTransform.rect.min), 
                max = rectTransform.TransformPoint(rectTransform.rect.max)
            };

            return new Rect
            {
                min = _viewportRectTransform.InverseTransformPoint(worldCornerRect.min),
                max = _viewportRectTransform.InverseTransformPoint(worldCornerRect.max)
            };
        }
    }
}
