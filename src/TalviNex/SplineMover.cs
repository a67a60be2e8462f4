using SplineEditor;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Moves its object along a bezier spline at Speed world units per second while IsMoving is on. A looping
    /// spline is followed round again; on an open one the mover stops at the end.
    /// </summary>
    public class SplineMover : MonoBehaviour
    {
        [SerializeField] private BezierSpline _bezierSpline;
        [SerializeField] private float _speed = 1f;
        [SerializeField] private bool _isMoving;

        private float _progress;

        public BezierSpline BezierSpline
        {
            get => _bezierSpline;
            set
            {
                if (_bezierSpline == value)
                    return;

                _bezierSpline = value;
                _progress = 0f;
            }
        }

        public float Speed { get => _speed; set => _speed = value; }
        public bool IsMoving { get => _isMoving; set => _isMoving = value; }

        /// <summary>
        /// How far along the spline the mover is, from 0 to 1.
        /// </summary>
        public float Progress => _progress;

        private void Update()
        {
            if (!_isMoving || !_bezierSpline)
                return;

            // The step in spline time is the distance to cover over the spline's local speed there.
            var velocity = _bezierSpline.GetVelocity(_progress).magnitude;
            if (velocity > Mathf.Epsilon)
                _progress += _speed * UnityEngine.Time.deltaTime / velocity;

            if (_progress >= 1f)
            {
                if (_bezierSpline.Loop)
                {
                    _progress -= Mathf.Floor(_progress);
                }
                else
                {
                    _progress = 1f;
                    _isMoving = false;
                }
            }

            transform.position = _bezierSpline.GetPoint(_progress);
        }
    }
}
