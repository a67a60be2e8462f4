// Stand-in for SplineEditor.BezierSpline (Bezier spline editor package): cubic Bezier control points (3 per curve + 1) in
// local space; GetPoint(t) returns the world point at t over the curves.
using UnityEngine;

namespace SplineEditor
{
    public class BezierSpline : MonoBehaviour
    {
        [SerializeField] Vector3[] points = { Vector3.zero, Vector3.right, Vector3.right * 2, Vector3.right * 3 };
        [SerializeField] bool loop;
        public bool Loop { get => loop; set => loop = value; }
        public int ControlPointCount => points.Length;
        public int CurveCount => (points.Length - 1) / 3;
        public Vector3 GetControlPoint(int index) => points[index];
        public void SetControlPoint(int index, Vector3 point) => points[index] = point;
        public Vector3[] Points { get => points; set => points = value; }

        void Locate(float t, out int i, out float u)
        {
            int curves = Mathf.Max(1, CurveCount);
            t = Mathf.Clamp01(t) * curves;
            int c = Mathf.Min((int)t, curves - 1);
            u = t - c;
            i = c * 3;
        }
        public Vector3 GetPoint(float t)
        {
            if (points.Length < 4) return transform.TransformPoint(points.Length > 0 ? points[0] : Vector3.zero);
            Locate(t, out int i, out float u);
            float v = 1f - u;
            var p = v * v * v * points[i] + 3f * v * v * u * points[i + 1] + 3f * v * u * u * points[i + 2] + u * u * u * points[i + 3];
            return transform.TransformPoint(p);
        }
        public Vector3 GetVelocity(float t)
        {
            if (points.Length < 4) return Vector3.zero;
            Locate(t, out int i, out float u);
            float v = 1f - u;
            var d = 3f * v * v * (points[i + 1] - points[i]) + 6f * v * u * (points[i + 2] - points[i + 1]) + 3f * u * u * (points[i + 3] - points[i + 2]);
            return transform.TransformPoint(d) - transform.position;
        }
        public Vector3 GetDirection(float t) => GetVelocity(t).normalized;
    }
}
