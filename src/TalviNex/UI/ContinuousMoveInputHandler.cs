/*
 * Turns a held move input into discrete MoveDirection events with key-repeat timing. The performed
 * and canceled callbacks only store the latest value in _move. Update then reduces it to one
 * dominant direction and fires _onMove once on press, again after the repeat delay, and then at
 * the repeat rate while the input is held. Timing uses unscaled time, so a zero timescale does not
 * stop repetition. When default settings are on, Start copies the delay and rate from the current
 * EventSystem's InputSystemUIInputModule.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using EventSystems = UnityEngine.EventSystems;
using InputSystemUIInputModule = UnityEngine.InputSystem.UI.InputSystemUIInputModule;

namespace TalviNex.UI
{
    /// <summary>
    /// 연속되는 입력을 처리하는 클래스입니다.
    /// </summary>
    public class ContinuousMoveInputHandler : MonoBehaviour
    {
        [SerializeField] private bool _useDefaultInputModuleSettings = true;
        [SerializeField] private InputActionReference _actionReference;
        [SerializeField] private InputType _inputType;
        /// <summary>
        /// Seconds to wait after the first move before the first repeat. Start overwrites it when
        /// default module settings are on.
        /// </summary>
        [SerializeField, HideIf(nameof(_useDefaultInputModuleSettings))] private float _moveRepeatDelay = 0.5f;
        /// <summary>
        /// Seconds between the later repeats, once the initial delay has passed.
        /// </summary>
        [SerializeField, HideIf(nameof(_useDefaultInputModuleSettings))] private float _moveRepeatRate = 0.1f;
        [SerializeField] private UnityEvent<EventSystems.MoveDirection> _onMove;

        private Vector2 _move;
        private EventSystems.MoveDirection _lastMoveDirection;
        /// <summary>
        /// Number of moves fired during the current unbroken hold. At 0, the next valid direction
        /// fires immediately.
        /// </summary>
        private int _consecutiveMoveCount;
        private float _lastMoveTime;
        
        public event UnityAction<EventSystems.MoveDirection> OnMove
        {
            add => _onMove.AddListener(value);
            remove => _onMove.RemoveListener(value);
        }

        private void OnEnable()
        {
            _actionReference.action.performed += OnInputRaise;
            // Subscribing to canceled as well lets a release write the zero value, which stops
            // repetition in Process.
            _actionReference.action.canceled += OnInputRaise;
        }

        private void OnDisable()
        {
            _actionReference.action.performed -= OnInputRaise;
            _actionReference.action.canceled -= OnInputRaise;
        }

        private void Start()
        {
            if (_useDefaultInputModuleSettings)
            {
                var inputModule = EventSystems.EventSystem.current.GetComponent<InputSystemUIInputModule>();
                _moveRepeatDelay = inputModule.moveRepeatDelay;
                _moveRepeatRate = inputModule.moveRepeatRate;
            }
        }

        private void Update()
        {
            Process();
        }

        private void OnInputRaise(InputAction.CallbackContext context)
        {
            switch (_inputType)
            {
                case InputType.Vector2:
                    _move = context.ReadValue<Vector2>();
                    break;
                case InputType.Horizontal:
                    // Single-axis bindings are mapped onto the matching vector axis so Process can
                    // treat all input types alike.
                    _move = Vector2.right * context.ReadValue<float>();
                    break;
                case InputType.Vertical:
                    _move = Vector2.up * context.ReadValue<float>();
                    break;
            }
        }

        private void Process()
        {
            if (!Mathf.Approximately(_move.x, 0) || !Mathf.Approximately(_move.y, 0))
            {
                var time = UnityEngine.Time.unscaledTime;
                var move = _move;
                
                var moveDirection = EventSystems.MoveDirection.None;
                if (move.sqrMagnitude > 0f)
                {
                    // The larger absolute axis wins, and a tie goes to vertical: (0.5, 0.5) gives
                    // Up and (-0.5, 0.5) also gives Up.
                    if (Mathf.Abs(move.x) > Mathf.Abs(move.y))
                    {
                        moveDirection = move.x > 0f ? EventSystems.MoveDirection.Right : EventSystems.MoveDirection.Left;
                    }
                    else
                    {
                        moveDirection = move.y > 0f ? EventSystems.MoveDirection.Up : EventSystems.MoveDirection.Down;
                    }
                }

                //방향이 바뀌면 반복횟수를 초기화
                if (moveDirection != _lastMoveDirection)
                {
                    _consecutiveMoveCount = 0;
                }

                if (moveDirection != EventSystems.MoveDirection.None)
                {
                    var decide = true;

                    // A count of 0 fires at once, a count of 1 waits the delay, and higher counts
                    // wait the rate. With 0.5 and 0.1, a held direction fires just after t=0, then
                    // 0.5, 0.6, 0.7 and so on.
                    if(_consecutiveMoveCount != 0)
                    {
                        //1번 이상 반복된 경우
                        if (_consecutiveMoveCount > 1f)
                        {
                            decide = time > _lastMoveTime + _moveRepeatRate;
                        }
                        //방금 처음 눌린 경우
                        else
                        {
                            decide = time > _lastMoveTime + _moveRepeatDelay;
                        }
                    }
                    
                    if (decide)
                    {
                        _consecutiveMoveCount++;
                        _lastMoveTime = time;
                        _lastMoveDirection = moveDirection;
                        _onMove.Invoke(moveDirection);
                    }
                }
                else
                {
                    _consecutiveMoveCount = 0;
                }
            }
            else
            {
                // Releasing the input resets the count, so the next press fires immediately
                // regardless of timing.
                _consecutiveMoveCount = 0;
            }
        }

        private enum InputType
        {
            Vector2, Horizontal, Vertical
        }
    }
}
