/*
 * Extends Layered2DObject with two jobs. On a repeating timer, CheckColliders scans for nearby
 * colliders and, for each pair with its own _colliders, makes sure collision is on when the other
 * collider is within the Z band of ZPosition or is a flat collider, and ignored otherwise.
 * FixedUpdate looks for a stairs-tagged trigger at the same point and Z and sends Enter and Exit
 * through IL2DTriggerEventHandler. Awake must run first, since it builds the scan filter and
 * records the layer mask that FixedUpdate uses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace TalviNex.Layered2DSystem
{
    public class Layered2DDynamicObject : Layered2DObject
    {
        /// <summary>
        /// A collider whose GameObject name contains this text stays solid against this object at
        /// any Z.
        /// </summary>
        private const string Z_IGNORE_POSTFIX = "#FlatCollider";
        
        [SerializeField] private Collider2D[] _colliders;
        [FormerlySerializedAs("_ignoreLayers")]
        [SerializeField] private LayerMask _scanLayers;
        [FormerlySerializedAs("_ignoreRadius")]
        [SerializeField] private float _scanRadius = 2;
        [FormerlySerializedAs("_checkRepeatRate")]
        [SerializeField] private float _scanRepeatRate = .1f;

        private ContactFilter2D _contactFilter;
        /// <summary>
        /// Each scan reports at most 60 colliders; any more are left out.
        /// </summary>
        private readonly Collider2D[] _resultColliders = new Collider2D[60];

        private void Awake()
        {
            // 레이어 마스크 기록
            _contactFilter = new ContactFilter2D
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = _scanLayers
            };
            
            _collisionLayerMasks = Physics2D.GetLayerCollisionMask(gameObject.layer);
        }

        private void OnEnable()
        {
            // Scans now and then every _scanRepeatRate seconds; OnDisable cancels it so
            // re-enabling does not start a second repeat.
            InvokeRepeating(nameof(CheckColliders), 0, _scanRepeatRate);
        }

        private void OnDisable()
        {
            CancelInvoke(nameof(CheckColliders));
        }

        private void Start()
        {
            CheckColliders();
        }

        private void OnGameLevelChanged()
        {
            CheckColliders();
        }

        private void CheckColliders()
        {
            // 액션 메서드
            bool CheckFlatCollider(Collider2D collider)
            {
                return collider.name.Contains(Z_IGNORE_POSTFIX);
            }
            
            if (_colliders.Length == 0)
            {
                return;
            }
            
            // 현재 위치 기반으로 충돌체 측정
            int count = Physics2D.OverlapCircle(transform.position, _scanRadius, _contactFilter, _resultColliders);

            for (int i = 0; i < count; i++)
            {
                var other = _resultColliders[i];
                bool isWallIgnored;
                
                foreach (var collider in _colliders)
                {
                    // Its own colliders and ones tagged IgnoreZScan are left unchanged.
                    if (collider == other || other.CompareTag("IgnoreZScan"))
                    {
                        continue;
                    }

                    // Ignore state persists until changed, so it is read first and written only
                    // when it must flip.
                    isWallIgnored = Physics2D.GetIgnoreCollision(other, collider);

                    // FlatCollider에 대한 처리
                    if (CheckFlatCollider(other))
                    {
                        if (isWallIgnored)
                        {
                            Physics2D.IgnoreCollision(collider, other, false);    
                        }
                    }
                    
                    // Z 거리가 길면 충돌무시 시킴. (Z 체크 및 보정)
                    else if (Layered2DPhysics.IsSameZPosition(ZPosition, other.transform.position.z))
                    {
                        if (isWallIgnored)
                        {
                            Physics2D.IgnoreCollision(collider, other, false);    
                        }
                    }
                    else if (!isWallIgnored)
                    {
                        // ZPosition is truncated to an int: at ZPosition 2, a collider at z 2.1
                        // collides and one at z 3 is ignored.
                        Physics2D.IgnoreCollision(collider, other, true);
                    }
                }
            }
        }

        // 플레이어블 오브젝트가 맵 Z 위치 변경 트리거에 닿아있는 지를 체크
        private readonly List<Collider2D> _cachedColliders = new();
        private int _collisionLayerMasks;
        private bool _isInside;
        private Collider2D _lastStairsCollider;

        private void FixedUpdate()
        {
            // Rebuilt each step from the layer's collision mask; OverlapPoint adds the Z band, so
            // only triggers on the object's Z are found.
            var contactFilter = new ContactFilter2D
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = _collisionLayerMasks
            };

            var count = Layered2DPhysics.OverlapPoint(ZPosition, transform.position, contactFilter, _cachedColliders);
            var isAtStairsTrigger = false;
            Collider2D currentCollider = null;

            for (var i = 0; i < count; ++i)
            {
                var col = _cachedColliders[i];

                // 계단 Trigger에 들어섬
                if (col.CompareTag("2.5DStairs"))
                {
                    // Only the first stairs-tagged collider counts this step.
                    currentCollider = col;
                    isAtStairsTrigger = true;
                    break;
                }
            }

            // 계단에서 나감
            if (_isInside && (!isAtStairsTrigger || currentCollider != _lastStairsCollider))
            {
                // A destroyed collider tests false, so no Exit is sent for it, yet the state still
                // clears.
                if (_lastStairsCollider)
                {
                    ExecuteEvents.ExecuteHierarchy<IL2DTriggerEventHandler>(_lastStairsCollider.gameObject, null, (handler, e) =>
                    {
                        handler.Exit(this, _lastStairsCollider);
                    });   
                }
                
                _isInside = false;
                _lastStairsCollider = null;
            }

            // 계단에 들어옴
            if (!_isInside && isAtStairsTrigger)
            {
                // The exit block clears _isInside, so moving straight between two stairs triggers
                // sends Exit for the old one and Enter for the new one in one step.
                ExecuteEvents.ExecuteHierarchy<IL2DTriggerEventHandler>(currentCollider!.gameObject, null, (handler, e) =>
                {
                    handler.Enter(this, currentCollider);
                });
                _isInside = true;
                _lastStairsCollider = currentCollider;
            }
        }
    }
}
