/*
 * Reads a RectTransform's world-space bounds and tests whether another rect's pivot lies inside
 * them.
 */
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Helpers
{
    public static class RectTransformHelper
    {
        /// <summary>
        /// Shared scratch buffer that avoids an allocation per call. Calls must not overlap, which
        /// holds on Unity's main thread.
        /// </summary>
        static readonly Vector3[] _rectCorners = new Vector3[4];
        public static (Vector2 topLeft, Vector2 botRight) GetWorldDimension(this RectTransform self)
        {
            if (!self) return default;
            self.GetWorldCorners(_rectCorners);
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that order,
            // so this returns the minimum and maximum corners. A destroyed or null rect yields two
            // zero vectors.
            return (_rectCorners[0], _rectCorners[2]);
        }

        public static Rect GetWorldRect(this RectTransform self)
        {
            var (topLeft, botRight) = self.GetWorldDimension();
            return new Rect(topLeft, botRight - topLeft);
        }

        public static bool PivotIsInsideOf(this RectTransform self, RectTransform otherRect, Vector4 borderOffset = default)
        {
            var pivotPos = self.position;
            var (topLeft, botRight) = otherRect.GetWorldDimension();
            // Each bound is widened by one offset component: z to the left, w to the right, y
            // below and x above. E.g. bounds from 0 to 100 in x with z = 10 accept a pivot at x =
            // -5.
            return pivotPos.x >= topLeft.x - borderOffset.z &&
                pivotPos.x <= botRight.x + borderOffset.w &&
                pivotPos.y >= topLeft.y - borderOffset.y &&
                pivotPos.y <= botRight.y + borderOffset.x;
        }
    }
}
