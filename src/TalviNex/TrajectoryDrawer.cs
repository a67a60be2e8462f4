/*
 * Each LateUpdate asks the Thrower for its predicted start and end points, draws them as a
 * two-point line and moves the target indicator to the end point.
 */
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(LineRenderer))]
    public class TrajectoryDrawer : MonoBehaviour
    {
        [SerializeField] private Thrower _thrower;
        private LineRenderer _lineRenderer;
        [SerializeField] private Transform _targetIndicatorTransform;
        
        private void Awake()
        {
            _lineRenderer = GetComponent<LineRenderer>();
            // Two positions match the two points Simulate returns.
            _lineRenderer.positionCount = 2;
        }

        private void Draw(Vector3[] points)
        {
            _lineRenderer.SetPositions(points);
            _targetIndicatorTransform.position = _lineRenderer.GetPosition(1);
        }

        /// <summary>
        /// LateUpdate reads transforms after this frame's Update calls have moved them.
        /// </summary>
        private void LateUpdate()
        {
            _thrower.Simulate(out Vector3[] values);
            Draw(values);
        }
    }
}
