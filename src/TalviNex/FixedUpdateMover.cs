/*
 * Moves a Rigidbody2D each physics step along a direction taken either from an IMoveInput
 * component or from a direction set through SetValues, scaled by a clamped speed and capped per
 * step. When both scan layers and tags are set, the step is first cast with the body's solid
 * collider. A blocking hit shortens the move so it stops short of the obstacle and slides the rest
 * along its surface, repeating up to PreventMoveIterationCount times. Movement runs only after
 * EnableMovement, and the Reset methods restore the layers and tags captured in Awake.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TalviNex.Input;
using TalviNex.Layered2DSystem;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class FixedUpdateMover : MonoBehaviour
    {
        private Rigidbody2D _rigidbody;
        private Collider2D _collider;

        private Vector2 _moveDirection = Vector2.zero;

        private float _speed;

        private IMoveInput _moveInput;

        private static float _maxSpeed = 100;

        [field: SerializeField, FormerlySerializedAs("<PreventMoveLayers>k__BackingField")]
        public LayerMask PreventMoveScanLayers { get; private set; }

        [field: SerializeField] public List<string> PreventMoveTags { get; private set; } = new();

        // Vector2.magnitude를 사용하여 벡터 크기로 제한하려면 최대 크기 값을 곱해도 된다.
        private static float _maxMovementMagnitude = 0.6f;

        /// <summary>
        /// Cast reach added beyond the move length, and also the gap kept between the collider and
        /// a wall after correction.
        /// </summary>
        private const float PREVENT_COLLIDER_MARGIN = 0.25f;
        [Range(1, 5)] public int PreventMoveIterationCount = 2;
        private LayerMask _initialPreventMoveScanLayers;
        private string[] _initialPreventMoveTags;
        private ContactFilter2D _preventMoveScanFilter;
        private RaycastHit2D[] _preventScanResultCache; // 벽 이동 방지 판단을 위해 충돌체와 Cast한 후의 결과를 담아둘 배열

        /// <summary>
        /// Prevention runs only if at least one scan layer and at least one tag are set; leaving
        /// either one empty turns it off.
        /// </summary>
        public bool HasPreventOption =>
            PreventMoveScanLayers != 0 &&
            PreventMoveTags.Count > 0;

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody2D>();
            _moveInput = GetComponent<IMoveInput>();
            _initialPreventMoveScanLayers = PreventMoveScanLayers;
            _initialPreventMoveTags = PreventMoveTags.ToArray();

            _preventScanResultCache = new RaycastHit2D[10];
            UpdatePreventMoveScanFilter();
        }

        // 물리 업데이트: 유니티에선 FixedUpdate에서 해도 된다고한다. 리지드바디에서 충돌판정을 하기 때문에 리지드바디와 맞지 않을 수 있다.
        // FixedUpdate는 Update()보다 호출 빈도가 작지만 시간을 프레임 기반으로 계산하지 않아도 된다.
        public void FixedUpdate()
        {
            if (!_isEnableMovement)
                return;

            var currentPosition = _rigidbody.position;
            // With the override on, the direction comes from SetValues and is already normalized;
            // otherwise the input amount is used as given.
            var inputVec = _getDirectionFromElsewhere ? _moveDirection : _moveInput.MovementInputAmount;

            if (inputVec == Vector2.zero) return;

            // For example, speed 10 with a fixedDeltaTime of 0.02 gives 0.2 per unit of input,
            // while speed 100 gives 2, which the next clamp cuts to 0.6.
            var moveAmount = inputVec * (_speed * UnityEngine.Time.fixedDeltaTime);

            // 프레임 버퍼로 이동할 때는 프레임에서 너무 먼 거리를 이동해서는 안되는거 같다.
            moveAmount = Vector2.ClampMagnitude(moveAmount, _maxMovementMagnitude);

            if (HasPreventOption)
            {
                if (TryFetchBodyCollider())
                {
                    // 이동하기 앞서 벽에 막힘.. 등과 같은 방해요소 파악
                    var iter = PreventMoveIterationCount;
                    var resolvedCount = 0;
                    // Each pass re-casts with the already corrected move, so a slide produced
                    // against one wall is checked against the next.
                    while (iter-- > 0)
                    {
                        // 보정한 최종이동량을 구하기에 앞서 충돌한 잠재적 장애물 대상 여부 파악
                        moveAmount = ResolvePreventMovement(moveAmount, ref resolvedCount);
                    }

                    // 보정횟수가 최대횟수랑 같으면 이번프레임에서 이동 포기
                    if (resolvedCount == PreventMoveIterationCount)
                    {
                        // One extra check decides whether the last corrected move is still
                        // blocked: with two iterations that both hit, resolvedCount is 2, and a
                        // third blocking hit raises it to 3, so the body stays put this step.
                        ResolvePreventMovement(moveAmount, ref resolvedCount);
                        if (resolvedCount > PreventMoveIterationCount) return;
                    }
                }
            }

            _rigidbody.MovePosition(currentPosition + moveAmount);
        }

        public void SetValues(float speed)
        {
            _speed = Mathf.Clamp(speed, 0, _maxSpeed);
        }

        public void SetValues(Vector2 direction, float speed)
        {
            // The direction is normalized so only speed decides step length; a zero vector stays
            // zero and FixedUpdate then does not move.
            _moveDirection = direction.normalized;
            _speed = Mathf.Clamp(speed, 0, _maxSpeed);
        }

        private bool _isEnableMovement;
        private bool _getDirectionFromElsewhere;

        public void EnableMovement()
        {
            _isEnableMovement = true;
        }

        public void DisableMovement()
        {
            // Speed and direction are zeroed so a later EnableMovement does not resume the old
            // motion until SetValues is called again.
            _isEnableMovement = false;
            _speed = 0;
            _moveDirection = Vector2.zero;
        }

        public void EnableDirectionOverride()
        {
            _getDirectionFromElsewhere = true;
        }

        public void DisableDirectionOverride()
        {
            _getDirectionFromElsewhere = false;
            _moveDirection = Vector2.zero;
        }

        /// <returns>보정한 이동량</returns>
        private Vector2 ResolvePreventMovement(Vector2 moveAmount, ref int resolvedCount)
        {
            // A zero move has no direction to cast along, so it is returned unchanged.
            if (moveAmount == Vector2.zero)
            {
                return moveAmount;
            }

            // Casts the body collider along the move for its length plus the margin, so an
            // obstacle just beyond the step is still found.
            var hitCount = Layered2DPhysics.Layered2DCast(
                _collider, transform.position.z,
                moveAmount.normalized,
                _preventMoveScanFilter, _preventScanResultCache,
                moveAmount.magnitude + PREVENT_COLLIDER_MARGIN);

            if (hitCount == 0)
            {
                return moveAmount;
            }

            // 충돌한 대상이 여러개일 수 있으니 최단거리 충돌체를 파악
            var shortestHitIndex = -1;
            var hitDistance = float.MaxValue;
            for (int i = 0; i < hitCount; ++i)
            {
                var scanResult = _preventScanResultCache[i];
                if (scanResult && scanResult.rigidbody != _rigidbody)
                {
                    // Triggers count only when they sit on a scan layer; the filter also admits
                    // the mover's own layer, so triggers found only through that layer are
                    // skipped.
                    if ((scanResult.collider.isTrigger && ((PreventMoveScanLayers & (1 << scanResult.collider.gameObject.layer)) == 0)))
                    {
                        continue;
                    }

                    if (!PreventMoveTags.Contains(scanResult.collider.tag))
                    {
                        continue;
                    }

                    // Keeps the closest hit that passed the rigidbody, layer and tag checks; if
                    // none passed, the move is returned unchanged.
                    if (shortestHitIndex == -1 || hitDistance > scanResult.distance)
                    {
                        shortestHitIndex = i;
                        hitDistance = scanResult.distance;
                    }
                }
            }

            if (shortestHitIndex == -1)
            {
                return moveAmount;
            }

            return ResolveMovement(moveAmount, shortestHitIndex, ref resolvedCount);
        }

        private bool TryFetchBodyCollider()
        {
            // Caches the first non-trigger collider on the rigidbody's own GameObject; colliders
            // on child objects are not chosen, and without one the prevention step is skipped.
            if (_collider) return true;
            if (_rigidbody.attachedColliderCount == 0) return false;

            var attachedCols = new List<Collider2D>();
            _rigidbody.GetAttachedColliders(attachedCols);
            _collider = attachedCols.FirstOrDefault(collider =>
                !collider.isTrigger && collider.gameObject == _rigidbody.gameObject);
            return _collider;
        }

        /// <returns>보정한 이동량</returns>
        private Vector2 ResolveMovement(Vector2 moveAmount, int shortestHitIndex, ref int resolvedCount)
        {
            var shortestHit = _preventScanResultCache[shortestHitIndex];

            // 이동 방향에 빗겨있는 평면에 충돌?
            var moveDirection = moveAmount.normalized;
            // A normal within about 60 degrees of the move direction (dot above 0.5) means the
            // surface faces away, so the move passes untouched and the count is not raised.
            if (Vector2.Dot(moveDirection, shortestHit.normal) > 0.5f)
            {
                return moveAmount;
            }

            ++resolvedCount;

            // 보정값 적용 + 벽 방향으로 움직였다면 raycast 정보를 이용해 움직임을 보정한다
            var cohesiveDist = shortestHit.distance - PREVENT_COLLIDER_MARGIN;
            var cohesiveMove = moveDirection * cohesiveDist;
            var directionOffsetMove =
                Vector3.ProjectOnPlane(moveAmount - cohesiveMove, -shortestHit.normal);
            return cohesiveMove + (Vector2)directionOffsetMove;
        }

        public void SetPreventMoveScanLayers(LayerMask layerMask)
        {
            PreventMoveScanLayers = layerMask;
            UpdatePreventMoveScanFilter();
        }

        public void SetPreventMoveTagEnabled(string tagName, bool enabled)
        {
            // Returns early when the tag is already in the wanted state, so this call never adds a
            // duplicate.
            var has = PreventMoveTags.Contains(tagName);

            if (enabled == has)
            {
                return;
            }

            if (enabled)
            {
                PreventMoveTags.Add(tagName);
            }
            else
            {
                PreventMoveTags.Remove(tagName);
            }
        }

        public void ResetPreventMoveScanLayers()
        {
            PreventMoveScanLayers = _initialPreventMoveScanLayers;
            UpdatePreventMoveScanFilter();
        }

        public void ResetPreventMovementTags()
        {
            ClearPreventMoveTags();
            PreventMoveTags.AddRange(_initialPreventMoveTags);
        }

        public void ClearPreventMoveScanLayers()
        {
            PreventMoveScanLayers = 0;
            UpdatePreventMoveScanFilter();
        }

        public void ClearPreventMoveTags()
        {
            PreventMoveTags.Clear();
        }

        /// <summary>
        /// Built in Awake and rebuilt whenever the scan layers are set, reset or cleared.
        /// </summary>
        private void UpdatePreventMoveScanFilter()
        {
            // The mover's own layer is always added and triggers are included, so the cast returns
            // candidates that ResolvePreventMovement then narrows by layer and tag.
            _preventMoveScanFilter = new ContactFilter2D
            {
                layerMask = PreventMoveScanLayers | 1 << _rigidbody.gameObject.layer,
                useLayerMask = true,
                useTriggers = true
            };
        }
    }
}
