// Stand-in for UnityEngine.Splines.Spline (Unity Splines), with PathIndexUnit, SplineModification and ISpline: knots joined
// by cubic Bezier segments (tangents in local space, knot rotation not applied); t is normalized by length.
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    public enum PathIndexUnit { Distance = 0, Normalized = 1, Knot = 2 }
    public enum SplineModification { Default = 0, ClosedModified = 1, KnotModified = 2, KnotInserted = 3, KnotRemoved = 4, KnotReordered = 5 }

    public interface ISpline : IReadOnlyList<BezierKnot>
    {
        bool Closed { get; }
        float GetLength();
    }

    [Serializable]
    public class Spline : ISpline, IList<BezierKnot>
    {
        public static event Action<Spline, int, SplineModification> Changed;
        [SerializeField] List<BezierKnot> m_Knots = new List<BezierKnot>();
        [SerializeField] bool m_Closed;
        const int Samples = 16;

        public Spline() { }
        public Spline(IEnumerable<BezierKnot> knots, bool closed = false) { m_Knots.AddRange(knots); m_Closed = closed; }
        public bool Closed { get => m_Closed; set { m_Closed = value; Changed?.Invoke(this, -1, SplineModification.ClosedModified); } }
        public int Count => m_Knots.Count;
        public bool IsReadOnly => false;
        public BezierKnot this[int index] { get => m_Knots[index]; set { m_Knots[index] = value; Changed?.Invoke(this, index, SplineModification.KnotModified); } }
        public IEnumerable<BezierKnot> Knots { get => m_Knots; set { m_Knots = new List<BezierKnot>(value); Changed?.Invoke(this, -1, SplineModification.Default); } }
        public void Add(BezierKnot item) { m_Knots.Add(item); Changed?.Invoke(this, m_Knots.Count - 1, SplineModification.KnotInserted); }
        public void Insert(int index, BezierKnot knot) { m_Knots.Insert(index, knot); Changed?.Invoke(this, index, SplineModification.KnotInserted); }
        public void RemoveAt(int index) { m_Knots.RemoveAt(index); Changed?.Invoke(this, index, SplineModification.KnotRemoved); }
        public bool Remove(BezierKnot item) { int i = m_Knots.IndexOf(item); if (i < 0) return false; RemoveAt(i); return true; }
        public void Clear() { m_Knots.Clear(); Changed?.Invoke(this, -1, SplineModification.KnotRemoved); }
        public bool Contains(BezierKnot item) => m_Knots.Contains(item);
        public int IndexOf(BezierKnot item) => m_Knots.IndexOf(item);
        public void CopyTo(BezierKnot[] array, int arrayIndex) => m_Knots.CopyTo(array, arrayIndex);
        public IEnumerator<BezierKnot> GetEnumerator() => m_Knots.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => m_Knots.GetEnumerator();

        int SegmentCount => m_Knots.Count < 2 ? 0 : (m_Closed ? m_Knots.Count : m_Knots.Count - 1);
        float3 Point(int seg, float u)
        {
            BezierKnot a = m_Knots[seg], b = m_Knots[(seg + 1) % m_Knots.Count];
            float3 p0 = a.Position, p1 = a.Position + a.TangentOut, p2 = b.Position + b.TangentIn, p3 = b.Position;
            float v = 1 - u;
            return p0 * (v * v * v) + p1 * (3 * v * v * u) + p2 * (3 * v * u * u) + p3 * (u * u * u);
        }
        float SegmentLength(int seg)
        {
            float len = 0; float3 prev = Point(seg, 0);
            for (int i = 1; i <= Samples; i++) { var p = Point(seg, i / (float)Samples); len += math.length(p - prev); prev = p; }
            return len;
        }
        public float GetLength() { float len = 0; for (int s = 0; s < SegmentCount; s++) len += SegmentLength(s); return len; }

        void Locate(float t, out int seg, out float u)
        {
            seg = 0; u = 0;
            int n = SegmentCount;
            if (n == 0) return;
            float target = math.clamp(t, 0f, 1f) * GetLength();
            for (seg = 0; seg < n; seg++)
            {
                float l = SegmentLength(seg);
                if (target <= l || seg == n - 1) { u = l > 0 ? math.clamp(target / l, 0f, 1f) : 0f; return; }
                target -= l;
            }
        }

        public float3 EvaluatePosition(float t)
        {
            if (m_Knots.Count == 0) return default;
            if (m_Knots.Count == 1) return m_Knots[0].Position;
            Locate(t, out int seg, out float u);
            return Point(seg, u);
        }
        public float3 EvaluateTangent(float t)
        {
            if (m_Knots.Count < 2) return default;
            Locate(t, out int seg, out float u);
            const float h = 1e-3f;
            return (Point(seg, math.min(1f, u + h)) - Point(seg, math.max(0f, u - h))) / (math.min(1f, u + h) - math.max(0f, u - h)) / 3f;
        }
        /// <summary>
        /// Always world up here, whereas Unity derives the up vector from the knots' rotations
        /// along the curve.
        /// </summary>
        public float3 EvaluateUpVector(float t) => math.up();
        public bool Evaluate(float t, out float3 position, out float3 tangent, out float3 upVector)
        {
            position = EvaluatePosition(t); tangent = EvaluateTangent(t); upVector = EvaluateUpVector(t);
            return m_Knots.Count > 0;
        }
        public float3 GetPointAtLinearDistance(float fromT, float relativeDistance, out float resultPointT)
        {
            float len = GetLength();
            resultPointT = len > 0 ? math.clamp(fromT + relativeDistance / len, 0f, 1f) : fromT;
            return EvaluatePosition(resultPointT);
        }
        public float ConvertIndexUnit(float t, PathIndexUnit fromPathUnit, PathIndexUnit targetPathUnit)
        {
            float len = GetLength();
            float normalized = fromPathUnit switch
            {
                PathIndexUnit.Distance => len > 0 ? t / len : 0f,
                PathIndexUnit.Knot => KnotToNormalized(t, len),
                _ => t
            };
            return targetPathUnit switch
            {
                PathIndexUnit.Distance => normalized * len,
                PathIndexUnit.Knot => NormalizedToKnot(normalized),
                _ => normalized
            };
        }
        float KnotToNormalized(float knot, float len)
        {
            if (len <= 0) return 0f;
            int whole = (int)math.clamp((float)Math.Floor(knot), 0, SegmentCount);
            float d = 0; for (int s = 0; s < whole; s++) d += SegmentLength(s);
            if (whole < SegmentCount) d += SegmentLength(whole) * (knot - whole);
            return math.clamp(d / len, 0f, 1f);
        }
        float NormalizedToKnot(float t)
        {
            if (SegmentCount == 0) return 0f;
            Locate(t, out int seg, out float u);
            return seg + u;
        }
    }
}
