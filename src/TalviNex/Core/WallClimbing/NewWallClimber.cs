/*
 * Moves a 2D character onto, along and off climbable areas, including a timed slide down to the
 * ground. Entrance callbacks and an overlap scan at enable fill a list of candidate areas, and
 * FixedUpdate runs a three-state machine (Waiting, Climbing, Slipping) over that list. A coroutine
 * calls LateFixedUpdate after each physics step, which carries the climber along with a moving
 * area, keeps it inside the area, or moves it down while slipping. The body collider switches
 * between cached normal and climbing shapes as climbing starts and ends. Slip requests only record
 * a ground distance; the state machine acts on it once the start-of-climb delay has passed.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using NaughtyAttributes;
using System.Linq;
using System.Collections.Generic;
using TalviNex.Input;
using TalviNex.Core.CustomMessageHandler;

namespace TalviNex.Core.WallClimbing
{
    /// <summary>
    /// Also receives entrance enter/exit messages and slip messages through the two handler
    /// interfaces.
    /// </summary>
    public class NewWallClimber : MonoBehaviour, IClimbingAreaEntranceHandler, ISlipMessageHandler
    {
        [SerializeField, Space]
        PlayerInputController _inputController;
        [SerializeField]
        Rigidbody2D _rigidbody;
        [SerializeField, FormerlySerializedAs("_originalCollider")]
        CapsuleCollider2D _bodyCollider;
        [SerializeField]
        CapsuleCollider2D _climbingReferenceCollider;
        [SerializeField]
        StatusEffectHandler _statusEffectHandler;
        [SerializeField]
        StatusEffectDefinition _stickyHandsEffectDefinition;

        /// <summary>
        /// Sliding speed and stamina use are only stored here; nothing in this class reads them.
        /// </summary>
        [field: SerializeField, Label("이동 속도/초"), BoxGroup("슬라이딩")]
        public float SlidingSpeed { get; set; } = 5f;
        [field: SerializeField, Label("스태미나 소모량/초"), BoxGroup("슬라이딩")]
        public float SlidingStaminaUsage { get; set; } = 25f;
        [SerializeField, Label("가속도/초"), BoxGroup(BOXGROUP_SLIPPING)]
        float _slippingAcceleration = 16f;
        [SerializeField, Label("최대 속도/초"), BoxGroup(BOXGROUP_SLIPPING)]
        float _slippingMaxSpeed = 16f;
        /// <summary>
        /// Right after a climb starts, slips are held off until this many seconds of climbing have
        /// passed.
        /// </summary>
        [SerializeField, Label("벽타기 시작 직후 작동 방지 시간/초"), BoxGroup(BOXGROUP_SLIPPING)]
        float _slippingDelayOnStartClimb = 0.1f;
        [field: SerializeField, Label("낮게 착지하는 동작의 시간/초"), BoxGroup(BOXGROUP_LANDING)]
        public float LandingDurationFromLow { get; private set; } = 0.36f;
        /// <summary>
        /// A slip distance below this height counts as a low landing.
        /// </summary>
        [field: SerializeField, Label("보통 착지로 처리 할 높이"), BoxGroup(BOXGROUP_LANDING)]
        public float MediumLandingHeight { get; private set; } = 3f;
        [field: SerializeField, Label("보통 착지하는 동작의 시간/초"), BoxGroup(BOXGROUP_LANDING)]
        public float LandingDurationFromMedium { get; private set; } = 0.46f;
        /// <summary>
        /// A slip distance from MediumLandingHeight up to below this value is a medium landing;
        /// this value or more is high.
        /// </summary>
        [field: SerializeField, Label("높은 착지로 처리 할 높이"), BoxGroup(BOXGROUP_LANDING)]
        public float HighLandingHeight { get; private set; } = 7f;
        [field: SerializeField, Label("높게 착지하는 동작의 시간/초"), BoxGroup(BOXGROUP_LANDING)]
        public float LandingDurationFromHigh { get; private set; } = 0.79f;

        /// <summary>
        /// Last non-zero, normalized movement input, so the entry check still has a direction on
        /// steps with no input.
        /// </summary>
        Vector2 _lastMovingDirection = Vector2.zero;
        /// <summary>
        /// Climber position in the active area's local space and in world space, both stored after
        /// the previous carry step. Together they measure how far the area moved.
        /// </summary>
        Vector3 _previousLocalPosition = default;
        Vector3 _previousWorldPosition = default;

        /// <summary>
        /// Cached shapes of the body collider and the climbing reference collider, applied to the
        /// body collider when a climb ends or starts.
        /// </summary>
        CachedCapsuleColliderInfo _originalColliderInfo;
        CachedCapsuleColliderInfo _climbingColliderInfo;
        ClimbingArea _activeClimbingArea;
        Coroutine _afterPhysicsUpdateRoutine;
        float _elapsedTimeSinceClimbingStart;
        /// <summary>
        /// Ground distance in world units below the feet. Zero or less means no slip is pending;
        /// ResetSlipState sets it to -1.
        /// </summary>
        float _slippingGroundDistance;
        float _slippingCurrentVelocity;
        /// <summary>
        /// Areas the climber may enter, filled by the enable scan, entrance callbacks and the
        /// public StartClimb. Destroyed or inactive entries are dropped by
        /// EnsureClimbingAreasClimbable.
        /// </summary>
        List<ClimbingArea> _climbingAreas = new List<ClimbingArea>();

        private const string BOXGROUP_SLIPPING = "미끄러짐";
        private const string BOXGROUP_SLIDING = "슬라이딩";
        private const string BOXGROUP_LANDING = "착지";
        private const string BOXGROUP_MISC = "기타 설정";

        /// <summary>
        /// World positions of the body collider's cached top, bottom and center, transformed
        /// through this object's transform.
        /// </summary>
        public Vector2 FootTopWorldPosition => GetRelativeWorldPosition(_activeClimbingArea, _originalColliderInfo.Top);
        public Vector2 FootBottomWorldPosition => GetRelativeWorldPosition(_activeClimbingArea, _originalColliderInfo.Bottom);
        public Vector2 FootCenterWorldPosition => GetRelativeWorldPosition(_activeClimbingArea, _originalColliderInfo.Offset);
        public ClimberState State { get; set; }
        public event System.Action<ClimberFallingHeightLevel> OnSlip;
        public event System.Action OnLand;

        public bool IsClimbing => State != ClimberState.Waiting;
        bool _slippingTriggered => _slippingGroundDistance > 0;

        /// <summary>
        /// Shared overlap buffer. The scan sees at most ten overlapping colliders.
        /// </summary>
        static readonly Collider2D[] _entranceOverlapResults = new Collider2D[10];
        static readonly YieldInstruction _waitForFixedUpdate = new WaitForFixedUpdate();

        void Awake()
        {
            // The cached shapes are built only once, so re-running Awake does not overwrite them.
            if (_originalColliderInfo == null)
                _originalColliderInfo = new CachedCapsuleColliderInfo(_bodyCollider);
            if (_climbingColliderInfo == null)
                _climbingColliderInfo = new CachedCapsuleColliderInfo(_climbingReferenceCollider);

            _climbingAreas.Clear();
        }

        void OnEnable()
        {
            // Restarts the after-physics loop on every enable, because OnDisable stops it.
            _afterPhysicsUpdateRoutine = StartCoroutine(AfterPhysicsUpdateLoop());

            _climbingAreas.Clear();
            // Picks up areas the body already overlaps, so it does not have to wait for an
            // entrance callback.
            ScanClimbingAreas();
        }
        void OnDisable()
        {
            StopCoroutine(_afterPhysicsUpdateRoutine);

            // Ending the climb here restores the normal collider shape before the component goes
            // idle.
            if (State != ClimberState.Waiting)
                ClimbingEnd();

            _climbingAreas.Clear();
            _activeClimbingArea = null;
        }

        void ScanClimbingAreas()
        {
            // Triggers are included because the entrance components are searched for on any
            // overlapping collider.
            ContactFilter2D filter = new()
            {
                useTriggers = true
            };

            int resultCount = _bodyCollider.OverlapCollider(filter, _entranceOverlapResults);
            for (int i = 0; i < resultCount; i++)
            {
                // Each overlapping entrance adds its area without a duplicate check, so two
                // entrances of one area list it twice.
                if (_entranceOverlapResults[i].TryGetComponent<ClimbingAreaEntrance>(out var area))
                    _climbingAreas.Add(area.Area);
            }
        }

        private void Update()
        {
            Vector2 moveInput = _inputController.MovementInputAmount.normalized;
            if (moveInput == Vector2.zero)
            {
                // Zero input returns before the stored direction changes, so the previous
                // direction is kept.
                moveInput = _lastMovingDirection;
                return;
            }

            _lastMovingDirection = moveInput;
        }
        void FixedUpdate()
        {
            if (_climbingAreas.Count == 0)
                return;

            switch (State)
            {
                // 벽타기를 시작함
                case ClimberState.Waiting:
                    // On success the out parameter has already set the active area that StartClimb
                    // reads. The contact point then gives the starting z height.
                    if (IsEnteringToClimbingArea(out _activeClimbingArea, out Vector2 contactPosition))
                    {
                        StartClimb();
                        UpdateZHeight(contactPosition);
                    }
                    break;

                // 벽타기 중
                case ClimberState.Climbing:
                    _elapsedTimeSinceClimbingStart += UnityEngine.Time.fixedDeltaTime;

                    // Updates z from the climbing collider's center, only while that point is
                    // inside the climbing tiles.
                    UpdateZHeight(_climbingColliderInfo);

                    // 만약 완전히 내려왔으면 벽타기 종료
                    if (IsFootFullyInsideOfEntranceArea(_activeClimbingArea))
                    {
                        // Landing back on the entrance snaps the climber sideways and takes z from
                        // the normal collider center. Ground tiles count here because the ignore
                        // flag is false.
                        AdjustLandingPosition(_originalColliderInfo);
                        UpdateZHeight(_originalColliderInfo, false);
                        ClimbingEnd();

                        return;
                    }

                    // 만약 활성화된 벽타기 지형이 비활성화됐다면
                    if (!_activeClimbingArea.gameObject.activeInHierarchy)
                    {
                        // When the active area is deactivated, the climber is made to fall. The
                        // ground distance is measured now, and the elapsed time is set to the
                        // delay so the slip check below passes on this same step.
                        _slippingGroundDistance = _activeClimbingArea.SeekGroundAt(FootCenterWorldPosition) * _activeClimbingArea.CellSize.y;
                        _elapsedTimeSinceClimbingStart = _slippingDelayOnStartClimb;
                    }

                    // 아래에 바닥이 있으면 미끄러짐
                    if (_slippingTriggered && _elapsedTimeSinceClimbingStart >= _slippingDelayOnStartClimb)
                    {
                        StartSlip(); return;
                    }

                    break;

                // 미끄러지는 중
                case ClimberState.Slipping:
                    // 만약 완전히 내려왔으면 벽타기 종료
                    if (IsFootFullyInsideOfAnyLandingArea())
                    {
                        // Landing is checked against every listed area, not just the active one.
                        // This lets a slide end on the ground of a neighbouring area.
                        AdjustLandingPosition(_originalColliderInfo);
                        UpdateZHeight(_originalColliderInfo, false);
                        ClimbingEnd();

                        OnLand?.Invoke();
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs from AfterPhysicsUpdateLoop, so it works on positions the physics step has just
        /// produced.
        /// </summary>
        void LateFixedUpdate()
        {
            if (_climbingAreas.Count == 0)
                return;

            switch (State)
            {
                // 벽타기 중
                case ClimberState.Climbing:
                    // Carries the climber with the area first; the escape check then works on the
                    // carried position.
                    ResolveLocalClimbingAreaPosition();
                    RestrictEscape();
                    break;

                // 미끄러지는 중
                case ClimberState.Slipping:
                    UpdateSlipping();
                    break;
            }
        }

        /// <summary>
        /// 발이 시작 타일 내에 완전히 존재하는지 반환
        /// </summary>
        bool IsFootFullyInsideOfEntranceArea(ClimbingArea climbingArea)
        {
            // Both the top and bottom of the foot capsule must be inside, so a foot that only
            // straddles the edge does not count.
            return climbingArea.IsInsideOfEntranceArea(GetRelativeWorldPosition(climbingArea, _originalColliderInfo.Top))
                && climbingArea.IsInsideOfEntranceArea(GetRelativeWorldPosition(climbingArea, _originalColliderInfo.Bottom));
        }
        /// <summary>
        /// 발이 땅에 완전히 존재하는지 반환
        /// </summary>
        bool IsFootFullyInsideOfGroundArea(ClimbingArea climbingArea)
        {
            return climbingArea.IsInsideOfGroundArea(GetRelativeWorldPosition(climbingArea, _originalColliderInfo.Top))
                && climbingArea.IsInsideOfGroundArea(GetRelativeWorldPosition(climbingArea, _originalColliderInfo.Bottom));
        }
        /// <summary>
        /// 발이 벽타기 위치에 완전히 존재하는지 반환
        /// </summary>
        bool IsFootFullyInsideOfLandingArea()
        {
            return IsFootFullyInsideOfEntranceArea(_activeClimbingArea)
                  || IsFootFullyInsideOfGroundArea(_activeClimbingArea);
        }
        /// <summary>
        /// 발이 시작 타일 중 하나에 완전히 존재하는지 반환
        /// </summary>
        bool IsFootFullyInsideOfAnyEntranceArea()
        {
            if (_climbingAreas.Count == 0)
                return false;

            // True as soon as any listed area fully contains the foot; a deactivated area is still
            // tested.
            return _climbingAreas.Any(IsFootFullyInsideOfEntranceArea);
        }
        /// <summary>
        /// 발이 땅 중 하나에 완전히 존재하는지 반환
        /// </summary>
        bool IsFootFullyInsideOfAnyGroundArea()
        {
            if (_climbingAreas.Count == 0)
                return false;

            return _climbingAreas.Any(IsFootFullyInsideOfGroundArea);
        }
        /// <summary>
        /// 발이 벽타기 위치에 존재하는지 반환
        /// </summary>
        bool IsFootFullyInsideOfAnyLandingArea()
        {
            return IsFootFullyInsideOfAnyEntranceArea()
                || IsFootFullyInsideOfAnyGroundArea();
        }
        /// <summary>
        /// 벽타기 진입을 할지 반환
        /// </summary>
        bool IsEnteringToClimbingArea(out ClimbingArea activeClimbingArea, out Vector2 contactPosition)
        {
            activeClimbingArea = null;
            contactPosition = default;

            if (_climbingAreas.Count == 0)
                return false;

            // Drops destroyed or inactive areas before the loop, so the active area chosen below
            // is always live.
            EnsureClimbingAreasClimbable();

            foreach (var area in _climbingAreas)
            {
                Vector3 relativeFootCenter = GetRelativeWorldPosition(area, _originalColliderInfo.Offset);
                if (area.IsInsideOfEntranceArea(relativeFootCenter))
                {
                    // Dot product of the last move direction with the area's up axis. For example,
                    // moving exactly along up gives 1, which counts as climbing up.
                    float angle = Vector2.Dot(_lastMovingDirection, area.transform.up);

                    bool isClimbingUp = angle > 0.447214f;
                    bool isClimbingDown = angle < -0.447214f;

                    // Mostly sideways movement returns false right away, without trying the
                    // remaining areas.
                    if (isClimbingUp == false && isClimbingDown == false)
                        return false;
                    else if (isClimbingUp)
                        contactPosition = GetRelativeWorldPosition(area, _originalColliderInfo.Top);
                    else if (isClimbingDown)
                        contactPosition = GetRelativeWorldPosition(area, _originalColliderInfo.Bottom);

                    if (area.IsInsideOfClimbingArea(contactPosition))
                    {
                        activeClimbingArea = area;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 타일의 높이를 변경
        /// </summary>
        void UpdateZHeight(CachedCapsuleColliderInfo measuringTargetInfo, bool ignoreGroundArea = true)
        {
            UpdateZHeight(GetRelativeWorldPosition(_activeClimbingArea, measuringTargetInfo.Offset), ignoreGroundArea);
        }
        /// <summary>
        /// 타일의 높이를 변경
        /// </summary>
        void UpdateZHeight(Vector3 worldPosition, bool ignoreGroundArea = true)
        {
            // By default only points inside the climbing tiles change z; passing false also allows
            // heights from other tiles.
            if (ignoreGroundArea && _activeClimbingArea.IsInsideOfClimbingArea(worldPosition) == false)
                return;

            if (_activeClimbingArea.TryGetTileHeight(worldPosition, out int height))
            {
                var position = transform.position;
                // Z is set to the integer tile height. X and y stay unchanged.
                position.z = height;

                transform.position = position;
            }
        }
        /// <summary>
        /// 캐릭터의 월드 좌표를 상대적으로 보정
        /// </summary>
        void ResolveLocalClimbingAreaPosition()
        {
            float cachedHeight = transform.position.z;
            var climbingTransform = _activeClimbingArea.transform;

            // The stored local point, re-projected through the area's current transform, minus the
            // stored world point gives how far the area moved since the last step. For a
            // stationary area this is zero.
            Vector3 deltaPosition = climbingTransform.TransformPoint(_previousLocalPosition) - _previousWorldPosition;

            // The stored pair is refreshed before the carry is applied. It uses the rigidbody's 2D
            // position with the height kept from the transform.
            _previousWorldPosition = _rigidbody.position;
            _previousWorldPosition.z = cachedHeight;
            _previousLocalPosition = climbingTransform.InverseTransformPoint(_previousWorldPosition);

            // 기존 속도, 위치 보존
            Vector2 cachedVelocity = _rigidbody.velocity;

            _rigidbody.position += (Vector2)deltaPosition;
            // Both the rigidbody and the transform are moved, and the saved velocity is put back.
            // Carrying the climber therefore does not change its movement speed.
            transform.position += deltaPosition;
            UpdateZHeight(_climbingColliderInfo);

            // 기존 속도, 위치를 다시 할당
            _rigidbody.velocity = cachedVelocity;
        }

        /// <summary>
        /// 캐릭터가 벽타기 영역 밖으로 이탈하지 못하게 보정
        /// </summary>
        void RestrictEscape()
        {
            var result = _activeClimbingArea.Distance(_bodyCollider);
            // The contact offset is subtracted, so only separation beyond Unity's default contact
            // margin counts as having left the area.
            float depth = result.distance - Physics2D.defaultContactOffset;

            if (depth <= 0)
                return;

            // Moves the climber along the returned normal by exactly the excess separation.
            transform.position += (Vector3)result.normal * depth;
        }

        void UpdateSlipping()
        {
            // Speed grows by the acceleration each step and is capped at the maximum. With 16 and
            // 16 at a 0.02 s step, the first step's speed is 0.32 and the per-step distance is
            // 0.0064.
            _slippingCurrentVelocity += _slippingAcceleration * UnityEngine.Time.fixedDeltaTime;
            _slippingCurrentVelocity = Mathf.Min(_slippingCurrentVelocity, _slippingMaxSpeed);

            float deltaVelocity = _slippingCurrentVelocity * UnityEngine.Time.fixedDeltaTime;

            int iteration = 0;
            // The sub-step count is taken from the uncapped distance: 0.32 gives floor(1.6) = 1
            // extra sub-step. Each move is then capped at 0.2 units.
            int delayCount = Mathf.FloorToInt(deltaVelocity * 5);

            deltaVelocity = Mathf.Min(deltaVelocity, 0.2f);

            transform.position += Vector3.down * deltaVelocity;
            UpdateZHeight(_climbingColliderInfo);

            if (delayCount > 0)
            {
                do
                {
                    // Runs the state machine between sub-steps so a landing is noticed before the
                    // next 0.2-unit move. The loop stops once the state leaves Slipping.
                    FixedUpdate();

                    if (State != ClimberState.Slipping)
                        break;

                    transform.position += Vector3.down * deltaVelocity;
                    UpdateZHeight(_climbingColliderInfo);

                    iteration++;
                }
                while (iteration < delayCount);
            }
        }

        /// <summary>
        /// 캐릭터가 바닥에 착지 했을 때 타일에 붙어서 착지하도록 처리
        /// </summary>
        void AdjustLandingPosition(CachedCapsuleColliderInfo measuringTargetInfo)
        {
            Vector3 worldPosition = GetRelativeWorldPosition(_activeClimbingArea, measuringTargetInfo.Offset);
            // The probe offset is half a cell along the area's right axis, scaled by its x scale.
            // With cell width 1 and scale 1, probes sit 0.5 units to each side of the collider
            // center.
            float absoluteScaleFactor = _activeClimbingArea.transform.lossyScale.x;
            Vector3 deltaX = _activeClimbingArea.transform.right * absoluteScaleFactor;
            Vector3 trueWorldPosition = deltaX * (_activeClimbingArea.CellSize.x / 2);

            // If the left probe is on neither entrance nor ground tiles, the climber is pushed
            // right by the edge padding. The block below mirrors this for the right side.
            if (!_activeClimbingArea.IsInsideOfEntranceArea(worldPosition - trueWorldPosition)
                && !_activeClimbingArea.IsInsideOfGroundArea(worldPosition - trueWorldPosition))
            {
                transform.position += deltaX * _activeClimbingArea.GroundEdgePadding;
            }
            if (!_activeClimbingArea.IsInsideOfEntranceArea(worldPosition + trueWorldPosition)
                && !_activeClimbingArea.IsInsideOfGroundArea(worldPosition + trueWorldPosition))
            {
                transform.position -= deltaX * _activeClimbingArea.GroundEdgePadding;
            }
        }

        IEnumerator AfterPhysicsUpdateLoop()
        {
            while (true)
            {
                // WaitForFixedUpdate resumes after the physics step, so this loop acts as a
                // post-physics fixed update. OnDisable stops it.
                yield return _waitForFixedUpdate;
                LateFixedUpdate();
            }
        }

        /// <summary>
        /// 벽타기 중일 때 주어진 방향으로 움직일 수 있는지 확인
        /// </summary>
        public bool CanMoveWhileClimbing(Vector2 moveDirection)
        {
            if (!_activeClimbingArea)
                return false;

            // The normal is flipped when the distance is zero or more, giving a direction from
            // which moving away is judged.
            var distanceInfo = _activeClimbingArea.Distance(_bodyCollider);
            Vector2 normal = distanceInfo.normal;
            if (distanceInfo.distance >= 0f)
            {
                normal *= -1f;
            }

            // Blocks a move only while within the contact margin of the boundary and heading at
            // least 0.2 (dot product) along that normal.
            if (distanceInfo.distance > -Physics2D.defaultContactOffset && Vector2.Dot(normal, moveDirection) >= 0.2f)
            {
                return false;
            }

            return true;
        }

        void StartClimb()
        {
            // Requests on a disabled component are ignored; the public overload still adds the
            // area and sets it as active.
            if (!enabled)
                return;

            State = ClimberState.Climbing;
            SetColliderClimbingMode(true);
            _elapsedTimeSinceClimbingStart = 0f;

            // Seeds the carry pair from the current position, so the first carry step moves the
            // climber only if the area has moved since.
            _previousWorldPosition = _rigidbody.position;
            _previousWorldPosition.z = transform.position.z;
            _previousLocalPosition = _activeClimbingArea.transform.InverseTransformPoint(_previousWorldPosition);
        }
        public void StartClimb(ClimbingArea climbingArea)
        {
            if (!_climbingAreas.Contains(climbingArea))
                _climbingAreas.Add(climbingArea);

            _activeClimbingArea = climbingArea;
            StartClimb();
        }
        public void ClimbingEnd()
        {
            // Order matters here: the state resets first, then the collider shape and slip values,
            // and only then is the area cleared. ClimbingEnd also runs from OnDisable.
            State = ClimberState.Waiting;
            SetColliderClimbingMode(false);

            ResetSlipState();

            _activeClimbingArea = null;

            EnsureClimbingAreasClimbable();
        }
        
        /// <summary>
        /// 벽타기 진입 가능한 곳 목록 관리
        /// </summary>
        void EnsureClimbingAreasClimbable()
        {
            // After RemoveAt, the index is stepped back so the element that shifted into slot i is
            // not skipped.
            for (int i = 0; i < _climbingAreas.Count; i++)
            {
                var area = _climbingAreas[i];

                if (!area || !area.gameObject.activeInHierarchy)
                {
                    _climbingAreas.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// 벽타기 시 각종 설정 변경
        /// </summary>
        void SetColliderClimbingMode(bool value)
        {
            if (value)
                _climbingColliderInfo.Apply(_bodyCollider);
            else
                _originalColliderInfo.Apply(_bodyCollider);
        }

        void IClimbingAreaEntranceHandler.OnEntranceEnter(ClimbingArea area)
        {
            // While climbing or slipping, the list is frozen; entrance exits then do not remove
            // the active area.
            if (State != ClimberState.Waiting)
                return;
            if (_climbingAreas.Contains(area))
                return;

            _climbingAreas.Add(area);
        }

        void IClimbingAreaEntranceHandler.OnEntranceExit(ClimbingArea area)
        {
            if (State != ClimberState.Waiting)
                return;
            if (!_climbingAreas.Contains(area))
                return;

            _climbingAreas.Remove(area);

            // Leaving the active area's entrance while waiting clears it and any pending slip
            // distance.
            if (_activeClimbingArea == area)
            {
                _activeClimbingArea = null;
                ResetSlipState();
            }
        }

        /// <summary>
        /// 캐릭터를 미끄러트림
        /// </summary>
        public float Slip()
        {
            // A slip is refused when not climbing or while the sticky-hands effect is active, and
            // any pending distance is cleared. Otherwise the distance is stored and FixedUpdate
            // starts the slip once the delay has passed.
            if (State != ClimberState.Climbing || _statusEffectHandler.Contains(_stickyHandsEffectDefinition))
            {
                _slippingGroundDistance = 0f;
                return 0f;
            }

            // Ground tiles below the foot center are measured in cells and converted to units by
            // the cell height. A negative result is logged and leaves no slip pending.
            _slippingGroundDistance = _activeClimbingArea.SeekGroundAt(FootCenterWorldPosition) * _activeClimbingArea.CellSize.y;
            if (_slippingGroundDistance < 0f)
                Debug.LogError($"[{nameof(NewWallClimber)}] 엘리 밑에 바닥 타일이 없습니다. ({FootCenterWorldPosition})");

            return 0f;
        }
        void StartSlip()
        {
            if (!_slippingTriggered || State != ClimberState.Climbing)
                return;

            State = ClimberState.Slipping;

            ClimberFallingHeightLevel fallingHeightLevel;
            // The height decides the landing level, for example 2 gives Low, 5 gives Medium, and 7
            // or more gives High.
            if (_slippingGroundDistance < MediumLandingHeight)
                fallingHeightLevel = ClimberFallingHeightLevel.Low;
            else if (_slippingGroundDistance < HighLandingHeight)
                fallingHeightLevel = ClimberFallingHeightLevel.Medium;
            else
                fallingHeightLevel = ClimberFallingHeightLevel.High;

            OnSlip?.Invoke(fallingHeightLevel);
        }

        /// <summary>
        /// 미끄러짐 속성을 되돌림
        /// </summary>
        void ResetSlipState()
        {
            _slippingGroundDistance = -1f;
            _slippingCurrentVelocity = 0f;
        }
        
        /// <summary>
        /// 로컬 좌표를 월드 좌표로 반환
        /// </summary>
        Vector3 GetRelativeWorldPosition(ClimbingArea climbingArea, Vector3 localPosition)
        {
            // Converts through the climber's own transform.
            return transform.TransformPoint(localPosition);
        }
    }
}
