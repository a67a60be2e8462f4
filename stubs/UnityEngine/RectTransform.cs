// Stand-in for UnityEngine.RectTransform (Unity engine): UI layout rectangle (anchors, pivot, size) kept as values.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }
        public enum Axis { Horizontal, Vertical }
        public delegate void ReapplyDrivenProperties(RectTransform driven);
        public static event ReapplyDrivenProperties reapplyDrivenProperties;

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f), m_AnchoredPosition;
        float m_LocalZ;

        internal override Vector3 GetLocalPosition() { var r = AnchorRef; return new Vector3(m_AnchoredPosition.x + r.x, m_AnchoredPosition.y + r.y, m_LocalZ); }
        internal override void SetLocalPosition(Vector3 value) { var r = AnchorRef; m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y); m_LocalZ = value.z; }

        RectTransform ParentRect => m_Parent as RectTransform;
        Vector2 AnchorRef
        {
            get
            {
                var p = ParentRect; if (p == null) return Vector2.zero;
                var pr = p.rect;
                return new Vector2(pr.x + pr.width * Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), pr.y + pr.height * Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            }
        }
        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set { m_AnchoredPosition = value; hasChanged = true; } }
        public Vector3 anchoredPosition3D { get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalZ); set { m_AnchoredPosition = value; m_LocalZ = value.z; hasChanged = true; } }
        public Vector2 offsetMin { get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); set { var d = value - offsetMin; m_SizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); } }
        public Vector2 offsetMax { get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); set { var d = value - offsetMax; m_SizeDelta += d; anchoredPosition += Vector2.Scale(d, m_Pivot); } }
        public Rect rect
        {
            get
            {
                var p = ParentRect; var size = m_SizeDelta;
                if (p != null) { var ps = p.rect.size; size += Vector2.Scale(ps, m_AnchorMax - m_AnchorMin); }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
        public Object drivenByObject { get; set; }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis; var p = ParentRect; float ps = p != null ? p.rect.size[i] : 0f;
            var sd = m_SizeDelta; sd[i] = size - ps * (m_AnchorMax[i] - m_AnchorMin[i]); m_SizeDelta = sd;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0; bool end = edge == Edge.Top || edge == Edge.Right;
            float v = end ? 1 : 0;
            var amin = m_AnchorMin; amin[axis] = v; var amax = m_AnchorMax; amax[axis] = v; m_AnchorMin = amin; m_AnchorMax = amax;
            var sd = m_SizeDelta; sd[axis] = size; m_SizeDelta = sd;
            var ap = anchoredPosition; ap[axis] = end ? -inset - size * (1 - m_Pivot[axis]) : inset + size * m_Pivot[axis]; anchoredPosition = ap;
        }
        /// <summary>
        /// Given a null array or one with fewer than four slots, this throws; Unity logs an error
        /// and returns without writing.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin); fourCornersArray[1] = new Vector3(r.xMin, r.yMax);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax); fourCornersArray[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            var m = localToWorldMatrix;
            for (int i = 0; i < 4; i++) fourCornersArray[i] = m.MultiplyPoint(fourCornersArray[i]);
        }
        /// <summary>
        /// This is empty. No cached layout exists to refresh, because rect and the local position
        /// are computed from the stored anchors, pivot and size on every read.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
        internal static void RaiseReapply(RectTransform r) => reapplyDrivenProperties?.Invoke(r);
    }
}
