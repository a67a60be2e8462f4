/*
 * Drives an NPC's Animator from how far its transform moved, rather than from any input, checking
 * the position about every 0.1 seconds in LateUpdate. Each check compares the 2D position with the
 * one saved at the previous check, writes the facing into "Look X"/"Look Y", optionally scales
 * "Speed", and plays a standing or moving state chosen from inspector-set name arrays.
 * SetLookDirection lets other code set the facing directly and restart the movement baseline.
 */
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;


namespace TalviNex
{
    [RequireComponent(typeof(Animator))]
    public class NPCAnimationSync : MonoBehaviour
    {
        /// <summary>
        /// Parameter hashes are computed once so each SetFloat call skips the string lookup.
        /// </summary>
        private static readonly int PROPERTY_LOOK_X = Animator.StringToHash("Look X");
        private static readonly int PROPERTY_LOOK_Y = Animator.StringToHash("Look Y");
        private static readonly int PROPERTY_SPEED = Animator.StringToHash("Speed");

        [SerializeField]
        [Label("서 있을 때 애니메이션 상태들")]
        [ValidateInput(nameof(IsValidStandingAnimationState), "애니메이션 상태가 최소 1개 필요합니다!")]
        private string[] _standingAnimationStateNames = {"Standing"};

        [SerializeField]
        [Label("움직일 때 애니메이션 상태들")]
        [ValidateInput(nameof(IsValidMovingAnimationState), "애니메이션 상태가 최소 1개 필요합니다!")]
        private string[] _movingAnimationStateNames = {"Running"};

        [SerializeField]
        [Label("애니메이션 속도를 이동 속도에 동기화")]
        private bool _useAnimationSpeedSync = false;

        [SerializeField]
        [ShowIf(nameof(_useAnimationSpeedSync))]
        [InfoBox("애니메이터 컨트롤러에 Float 타입 \"Speed\" Parameter가 필요합니다.")]
        private float _moveSpeedAnimationModifier = 4;

        [SerializeField]
        [ShowIf(nameof(_useAnimationSpeedSync))]
        private float _maxAnimationSpeed = 10;

        /// <summary>
        /// Inspector validation only; it runs in the editor and does not stop an empty array at
        /// runtime.
        /// </summary>
        private bool IsValidStandingAnimationState()
        {
            return _standingAnimationStateNames.Length > 0;
        }

        /// <summary>
        /// Picks which entry of _standingAnimationStateNames is played, so it must stay below that
        /// array's length or UpdateAnimation throws.
        /// </summary>
        [field: SerializeField]
        [field: Label("서 있을 때 애니메이션 상태 인덱스")]
        public int StandingAnimationStateIndex { get; set; }

        private bool IsValidMovingAnimationState()
        {
            return _movingAnimationStateNames.Length > 0;
        }

        [field: SerializeField]
        [field: Label("움직일 때 애니메이션 상태 인덱스")]
        public int MovingAnimationStateIndex { get; set; }

        private Animator _animator;

        private Vector2 _lastPosition;

        private const float UPDATE_RATE = 0.1f;

        private float _updateTime;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            _lastPosition = transform.position;
        }

        /// <summary>
        /// Resetting to 0 instead of subtracting drops any overshoot, so the real interval is
        /// slightly over 0.1 seconds.
        /// </summary>
        private void LateUpdate()
        {
            // 0.1초마다 처리
            if (_updateTime >= UPDATE_RATE) {
                UpdateAnimation();

                _updateTime = 0;
            }

            _updateTime += UnityEngine.Time.deltaTime;
        }

        /// <summary>
        /// deltaPosition is distance per check, not per second, so the Speed value depends on the
        /// check interval.
        /// </summary>
        private void UpdateAnimation()
        {
            // 움직임 계산 (방향과 거리)
            var deltaPosition = (Vector2)transform.position - _lastPosition;

            // 방향 계산
            var direction = deltaPosition.normalized;

            // 움직임이 있으면 방향 갱신
            if (direction != Vector2.zero) {
                // Skipped when still, because a zero vector normalizes to zero and would erase the
                // last facing.
                _animator.SetFloat(PROPERTY_LOOK_X, direction.x);
                _animator.SetFloat(PROPERTY_LOOK_Y, direction.y);
            }

            // 이동 속도를 애니메이션 속도에 동기화 시킵니다.
            if (_useAnimationSpeedSync) {
                // Example: magnitude 0.5 × modifier 4 = 2, clamped to [0, 9] stays 2, +1 gives 3;
                // the result always lies between 1 and _maxAnimationSpeed.
                var animationSpeed = Mathf.Clamp(deltaPosition.magnitude * _moveSpeedAnimationModifier,
                        0,
                        _maxAnimationSpeed - 1) +
                    1;

                _animator.SetFloat(PROPERTY_SPEED, animationSpeed);
            }

            // 움직임 여부에 따라 애니메이션 상태 전환
            // Idle 혹은 Run
            _animator.Play(deltaPosition == Vector2.zero
                ? _standingAnimationStateNames[StandingAnimationStateIndex]
                : _movingAnimationStateNames[MovingAnimationStateIndex]);

            // 마지막 위치 갱신
            _lastPosition = transform.position;
        }

        public void SetLookDirection(Vector2 direction)
        {
            direction = direction.normalized;

            // Resets the baseline so the next check only counts movement after this call.
            _lastPosition = transform.position;
            
            _animator.SetFloat(PROPERTY_LOOK_X, direction.x);
            _animator.SetFloat(PROPERTY_LOOK_Y, direction.y);
        }
    }
}
