// Stand-in for SplineEditor.BezierSpline (spline editor): cubic Bezier curves through local control points, sampled in world space.
using UnityEngine;

namespace SplineEditor
{
    public class BezierSpline : MonoBehaviour
    {
        [SerializeField] Vector3[] points = { new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0), new Vector3(4, 0, 0) };
        [SerializeField] bool loop;

        public bool Loop { get => loop; set => loop = value; }
        public int ControlPointCount => points.Length;
        public int CurveCount => (points.Length - 1) / 3;
        public Vector3 GetControlPoint(int index) => points[index];
        public void SetControlPoint(int index, Vector3 point) => points[index] = point;

        public Vector3 GetPoint(float t)
        {
            if (CurveCount < 1) return transform.TransformPoint(points.Length > 0 ? points[0] : Vector3.zero);
            int i;
            if (t >= 1f)
            {
                t = 1f;
                i = points.Length - 4;
            }
            else
            {
                t = Mathf.Clamp01(t) * CurveCount;
                i = (int)t;
                t -= i;
                i *= 3;
            }
            float u = 1f - t;
            var p = u * u * u * points[i] + 3f * u * u * t * points[i + 1] + 3f * u * t * t * points[i + 2] + t * t * t * points[i + 3];
            return transform.TransformPoint(p);
        }
    }
}
