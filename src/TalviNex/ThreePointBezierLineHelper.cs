/*
 * Draws a quadratic Bezier curve into the attached LineRenderer from Start to End, with a control
 * point raised by Height above their midpoint. UpdateBezierLine samples the curve and writes the
 * points. Update redraws only when End's local position or Height differs from the values stored
 * at the last draw, so moving Start alone does not trigger a redraw.
 */
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(LineRenderer))]
    public class ThreePointBezierLineHelper : MonoBehaviour
    {
        [SerializeField] private int _iteration = 20;

        private LineRenderer _lineRenderer;

        [SerializeField] private Transform _start;

        /// <summary>
        /// Falls back to this object's own transform when no start is assigned.
        /// </summary>
        public Transform Start
        {
            get
            {
                if (_start == null)
                {
                    return transform;
                }

                return _start;
            }
        }

        public Transform End;
        public float Height;

        public Vector3 Center
        {
            // Control point. Example: start (0,0,0), end (4,0,0), Height 2 gives (2,2,0); the
            // curve itself peaks at half that, since at t 0.5 it is 0.25·start + 0.5·center +
            // 0.25·end = (2,1,0).
            get => (Start.localPosition + End.localPosition) * 0.5f + Vector3.up * Height;
        }

        private Vector3 _previousEndPosition;
        private float _previousHeight;

        public void UpdateBezierLine()
        {
            // _iteration segments need _iteration + 1 points, so both ends are included; 20 gives
            // 21 points.
            var result = new Vector3[_iteration + 1];
            var step = 0f;

            for (var i = 0; i < _iteration + 1; i++)
            {
                // Two-level linear interpolation (de Casteljau) gives the quadratic Bezier point
                // at parameter step.
                var pointA = Vector3.Lerp(Start.localPosition, Center, step);
                var pointB = Vector3.Lerp(Center, End.localPosition, step);
                var resultPoint = Vector3.Lerp(pointA, pointB, step);

                result[i] = resultPoint;
                step += 1.0f / _iteration;
            }

            // The LineRenderer is fetched on first use, so the method also works when called
            // before Update has run.
            if (_lineRenderer == null)
            {
                _lineRenderer = GetComponent<LineRenderer>();
            }

            _lineRenderer.positionCount = _iteration + 1;
            _lineRenderer.SetPositions(result);
        }

        private void Update()
        {
            if (!(End.localPosition.Equals(_previousEndPosition)) ||
                !(Height.Equals(_previousHeight)))
            {
                UpdateBezierLine();

                _previousEndPosition = End.localPosition;
                _previousHeight = Height;
            }
        }
    }
}
