// Stand-in for UnityEngine.Splines.SplineContainer (Unity Splines): a component holding splines, evaluated in world space.
using System;
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    public sealed class SplineContainer : MonoBehaviour
    {
        public static event Action<SplineContainer, int> SplineAdded;
        public static event Action<SplineContainer, int> SplineRemoved;
        public static event Action<SplineContainer, int, int> SplineReordered;
        [SerializeField] List<Spline> m_Splines = new List<Spline> { new Spline() };
        [SerializeField] KnotLinkCollection m_Knots = new KnotLinkCollection();

        public Spline Spline
        {
            get => m_Splines.Count > 0 ? m_Splines[0] : null;
            set { if (m_Splines.Count == 0) m_Splines.Add(value); else m_Splines[0] = value; }
        }
        public IReadOnlyList<Spline> Splines
        {
            get => m_Splines;
            set { m_Splines = new List<Spline>(value); }
        }
        public KnotLinkCollection KnotLinkCollection => m_Knots;
        public Spline this[int index] => m_Splines[index];

        public Spline AddSpline() { var s = new Spline(); AddSpline(s); return s; }
        public void AddSpline(Spline spline) { m_Splines.Add(spline); SplineAdded?.Invoke(this, m_Splines.Count - 1); }
        public bool RemoveSpline(Spline spline) { int i = m_Splines.IndexOf(spline); if (i < 0) return false; m_Splines.RemoveAt(i); SplineRemoved?.Invoke(this, i); return true; }
        public void ReorderSpline(int previousIndex, int newIndex)
        {
            var s = m_Splines[previousIndex]; m_Splines.RemoveAt(previousIndex); m_Splines.Insert(newIndex, s);
            SplineReordered?.Invoke(this, previousIndex, newIndex);
        }

        public float3 EvaluatePosition(float t) => EvaluatePosition(0, t);
        public float3 EvaluatePosition(int splineIndex, float t) => (float3)transform.TransformPoint(m_Splines[splineIndex].EvaluatePosition(t));
        public float3 EvaluateTangent(float t) => (float3)transform.TransformVector(Spline.EvaluateTangent(t));
        public float3 EvaluateUpVector(float t) => (float3)transform.TransformDirection(Spline.EvaluateUpVector(t));
        public bool Evaluate(float t, out float3 position, out float3 tangent, out float3 upVector)
        {
            position = EvaluatePosition(t); tangent = EvaluateTangent(t); upVector = EvaluateUpVector(t);
            return Spline != null && Spline.Count > 0;
        }
        public float CalculateLength() => CalculateLength(0);
        /// <summary>
        /// Gives the spline's local length with the container's transform ignored, whereas Unity's
        /// SplineContainer.CalculateLength measures the spline in world space, so scale changes the
        /// result there.
        /// </summary>
        public float CalculateLength(int splineIndex) => m_Splines[splineIndex].GetLength();
    }
}
