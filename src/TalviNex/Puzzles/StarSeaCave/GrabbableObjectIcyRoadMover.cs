/*
 * Keeps a thrown grabbable object sliding on an icy road, advancing its rigidbody by _moveDelta
 * each physics step once it is no longer flying. BindTarget wires this component to the object and
 * must run before the first FixedUpdate, which reads the object without a check. Slipping ends on
 * a snapped cube, a zero move delta, an overlap with the throw-obstacle layers, or a collision at
 * the same depth. Changes to slipping decide whether the object stays interactable.
 */
using TalviNex.Grabbing;
using TalviNex.Layered2DSystem;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class GrabbableObjectIcyRoadMover : IcyRoadMoverBase
    {
        /// <summary>
        /// Reused by every overlap query, so no new list is allocated on each step.
        /// </summary>
        private readonly List<Collider2D> _resultColliders = new();
        private ContactFilter2D _obstacleContactFilter;
        private GrabbableObject _grabbableObject;
        private StarSeaCaveCube _starSeaCaveCube;

        private void OnDisable()
        {
            if (_grabbableObject)
            {
                _grabbableObject.Event_OnThrow.RemoveListener(GrabbableObject_OnThrow);
            }
        }

        private void FixedUpdate()
        {
            if (_grabbableObject.IsFlying)
            {
                return;
            }

            var rigidbodyPosition = _rigidbody.position;
            if (IsSlipping)
            {
                if ((_starSeaCaveCube != null && _starSeaCaveCube.IsSnapped) || _moveDelta == Vector2.zero)
                {
                    IsSlipping = false;
                    return;
                }

                var movePoint = rigidbodyPosition + _moveDelta;
                // Tests the obstacle collider at its current position, on this object's z layer,
                // against the throw-obstacle layers.
                var numberOfOverlaps = Layered2DPhysics.OverlapLayered2DCollider(_grabbableObject.ObstacleCollider, transform.position.z, _obstacleContactFilter, _resultColliders);
                if (numberOfOverlaps > 0)
                {
                    IsSlipping = false;
                    return;
                }

                _rigidbody.position = movePoint;
            }
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            // Only colliders at the same depth count, so objects on other z layers do not stop the
            // slide.
            if (Mathf.Approximately(other.collider.transform.position.z, transform.position.z))
            {
                IsSlipping = false;
            }
        }

        public GrabbableObjectIcyRoadMover BindTarget(GrabbableObject grabbableObject)
        {
            _grabbableObject = grabbableObject;
            _starSeaCaveCube = grabbableObject.GetComponent<StarSeaCaveCube>();
            InitializeThrowingData();
            grabbableObject.Event_OnThrow.AddListener(GrabbableObject_OnThrow);

            _obstacleContactFilter = new ContactFilter2D()
            {
                useLayerMask = true,
                layerMask = grabbableObject.ThrowObstacleScanLayers
            };

            return this;
        }

        protected override void OnSlippingChanged()
        {
            // A snapped cube stays non-interactable whatever its slipping state.
            if (_starSeaCaveCube != null && _starSeaCaveCube.IsSnapped)
            {
                _grabbableObject.InteractableEnabled = false;
                return;
            }

            if (IsSlipping)
            {
                _grabbableObject.InteractableEnabled = false;
            }
            else
            {
                _grabbableObject.InteractableEnabled = true;
            }
        }

        private void GrabbableObject_OnThrow(ObjectGrabber objectGrabber) => InitializeThrowingData();

        private void InitializeThrowingData()
        {
            // Runs on bind and again on every throw, so each throw restarts the slide in the new
            // direction.
            IsSlipping = true;
            CalculateDirection();
        }

        private int ConvertToNearestInteger(float value)
        {
            // Rounds each axis to -1, 0 or 1 with a dead zone. For example, 0.7 gives 1 and -0.6
            // gives -1, while exactly 0.5, or anything from -0.5 to 0.5, gives 0.
            return value > 0f ? (value > 0.5f ? 1 : 0) : (value < 0f ? (value < -0.5f ? -1 : 0) : 0);
        }

        private void CalculateDirection()
        {
            // Snaps the flight direction to one of eight directions. For example, (0.8, 0.6)
            // becomes (1, 1) and then about (0.707, 0.707), while (0.9, 0.3) becomes (1, 0). A
            // direction with both axes within 0.5 becomes the zero vector.
            _direction = _grabbableObject.RecentFlyingDirection;
            _direction.x = ConvertToNearestInteger(_direction.x);
            _direction.y = ConvertToNearestInteger(_direction.y);
            _direction = _direction.normalized;
        }
    }
}
