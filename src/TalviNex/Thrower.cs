/*
 * Launches Throwable instances from a start transform toward a target transform and predicts where
 * one would stop. Throw spawns the prefab at the start on this object's Z and initializes it with
 * the item, target layers and ignored colliders. It then moves it at _throwSpeed for distance /
 * speed seconds, so it reaches the target unless something is hit first. Simulate returns a
 * start-to-target line, shortened to the first non-ignored hit of a circle cast using the prefab's
 * collider radius.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using TalviNex.Layered2DSystem;

namespace TalviNex
{
    public class Thrower : MonoBehaviour
    {
        public Vector2 StartPosition => _startTransform.position;
        public Vector2 TargetPosition => _targetTransform.position;

        [SerializeField] private Throwable _throwablePrefab;
        
        [Header("투척물이 날아가는 속도입니다")]
        [SerializeField] private float _throwSpeed = 3f;

        [Header("투척물이 회전하느 속도입니다")]
        [SerializeField] private float _rotationSpeed = 4f;

        [Header("양 옆으로 던질 때 Y좌표의 어색함을 없애기 위해 스프라이트를 얼마만큼 띄울지 결정합니다.")] 
        [SerializeField] private float _heightOffset = 0.875f;

        [Header("투척물이 부딪힐 레이어를 정의합니다.")] [SerializeField]
        private LayerMask _targetLayers;

        [Header("무시할 콜라이더입니다. 보통 투척자의 콜라이더를 넣습니다.")] [SerializeField]
        Collider2D[] _ignoreColliders;

        [SerializeField] private Transform _startTransform;
        [SerializeField] private Transform _targetTransform;

        /// <summary>
        /// Reused between Simulate calls so each cast fills the same list.
        /// </summary>
        private readonly List<RaycastHit2D> _castResults = new List<RaycastHit2D>();

        public void Throw(Item item)
        {
            Vector3 spawnPoint = StartPosition;
            // The start transform gives x and y only; z comes from this object so the projectile
            // shares the thrower's layered depth.
            spawnPoint.z = transform.position.z;
            
            Throwable throwable = Instantiate(_throwablePrefab, spawnPoint, Quaternion.identity);
            throwable.Initialize(item, _targetLayers, _ignoreColliders);

            GetDistanceAndDirectionToTarget(out float distance, out Vector3 direction);

            // Distance 6 at speed 3 gives 2 seconds. If start equals target, duration is 0 and the
            // Throwable explodes at once.
            float duration = distance / _throwSpeed;
            throwable.StartMove(_rotationSpeed, duration, direction, _throwSpeed, _heightOffset);
        }

        public void Simulate(out Vector3[] points)
        {
            // Defaults to the full start-to-target line when nothing is hit.
            points = new Vector3[2];
            points[0] = StartPosition;
            points[1] = TargetPosition;

            GetDistanceAndDirectionToTarget(out float distance, out Vector3 direction);

            // The prefab's collider must be a CircleCollider2D; another collider type throws
            // InvalidCastException here.
            CircleCollider2D col = (CircleCollider2D)_throwablePrefab.Collider2D;
            ContactFilter2D filter = new ContactFilter2D
            {
                useTriggers = true, useLayerMask = true, layerMask = this._targetLayers
            };

            int count = Layered2DPhysics.CircleCast(
                transform.position.z, StartPosition, col.radius, direction, filter, _castResults, distance
            );
            
            // Takes the first returned result that is not an ignored collider, so the thrower's
            // own colliders don't end the line.
            for (int i = 0; i < count; i++)
            {
                RaycastHit2D result = _castResults[i];
                if (IsIgnoreCollider(result.collider, _ignoreColliders) == false)
                {
                    // centroid is the circle's centre at contact, so the line ends where the
                    // projectile would be, not on the hit surface.
                    points[1] = result.centroid;
                    break;
                }
            }

            bool IsIgnoreCollider(Collider2D col, Collider2D[] ignoreColliders)
            {
                foreach (Collider2D collider in ignoreColliders)
                {
                    if (col == collider)
                        return true;
                }

                return false;
            }
        }

        private void GetDistanceAndDirectionToTarget(out float distance, out Vector3 direction)
        {
            // Positions are 2D, so z is 0 in both distance and direction.
            distance = Vector3.Distance(StartPosition, TargetPosition);
            direction = (TargetPosition - StartPosition).normalized;
        }
    }
}
