/*
 * Turns the grid building input actions into calls on a GridCursor. Button actions are passed on
 * when performed, while the movement action only stores its latest vector, which Update turns into
 * cursor steps. A held direction moves the cursor at once, again after 0.3 s, then every 0.05 s,
 * timed in unscaled time so it is unaffected by the time scale. Holding the quick movement key
 * doubles each step.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.PlayerLoop;

namespace TalviNex.GridBuildingSystem
{
    public class GridBuildingInputController : MonoBehaviour
    {
        [SerializeField] private GridCursor _gridCursor;
        private bool _quickMove = false;

        private readonly TalviNex.InputActionBinder _inputBinder = new TalviNex.InputActionBinder();

        #region InputEvent

        private void OnEnable()
        {
            _inputBinder.Bind(
                new[]
                {
                    ("Playing.GridBuilding/Action", new Action<InputAction.CallbackContext>(OnPressActionKey)),
                    ("Playing.GridBuilding/Movement", new Action<InputAction.CallbackContext>(OnPressMovementKey)),
                    ("Playing.GridBuilding/Rotate", new Action<InputAction.CallbackContext>(OnPressRotateKey)),
                    ("Playing.GridBuilding/Cancel_", new Action<InputAction.CallbackContext>(OnPressCancelKey)),
                    ("Playing.GridBuilding/QuickMovement", OnPressQuickMovementKey),
                    ("Playing.GridBuilding/OpenUI", OnPressOpenUIKey),
                    ("Playing.GridBuilding/Deselect", OnPressDeselectKey),
                }
            );
        }

        private void OnDisable()
        {
            _inputBinder.Unbind();
        }

        private void OnPressActionKey(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                _gridCursor.OnPressActionKey();
            }
        }

        private Vector2 _moveDirection;

        private void OnPressMovementKey(InputAction.CallbackContext value)
        {
            // Only performed and canceled values are kept. A canceled vector action reads as zero,
            // which stops movement and resets the repeat count in Update.
            if (value.started)
                return;

            // "Playing.GridBuilding/Movement" input action is vector2

            _moveDirection = value.ReadValue<Vector2>();
        }

        const float MOVE_REPEAT_DELAY = 0.3f;
        const float MOVE_REPEAT_RATE = 0.05f;

        /// <summary>
        /// Counts the steps taken since the direction was last released. A count of 1 selects the
        /// long first delay, and anything higher selects the short repeat rate.
        /// </summary>
        int _consecutiveMoveCount = 0;
        float _lastMoveTime = 0f;

        private void Update()
        {
            CursorMovementProcess();
        }

        private void OnPressOpenUIKey(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                _gridCursor.OnPressOpenUIKey();
            }
        }

        private void OnPressRotateKey(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                float rotateKey = value.ReadValue<float>();
                // The float is truncated toward zero before it is passed on, so 1 or -1 reaches
                // the cursor but 0.9 becomes 0.
                _gridCursor.OnPressRotateKey((int)rotateKey);
            }
        }

        private void OnPressCancelKey(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                _gridCursor.OnPressCancelKey();
            }
        }

        /// <summary>
        /// The quick flag stays true from performed until canceled, so it lasts exactly as long as
        /// the key is held.
        /// </summary>
        private void OnPressQuickMovementKey(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                _quickMove = true;
            }

            if (value.canceled)
            {
                _quickMove = false;
            }
        }

        private void OnPressDeselectKey(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                _gridCursor.OnPressedDeselectPropKey();
            }
        }

        #endregion

        private void CursorMovementProcess()
        {
            void MoveCursor(Vector2 direction)
            {
                // Stick input is snapped to whole cells: (0.7, 0.7) becomes (1, 1) and (0.4, 0.9)
                // becomes (0, 1). With quick movement, (1, 1) becomes (2, 2).
                Vector2Int _direction = Vector2Int.RoundToInt(direction);

                if (_quickMove)
                    _direction *= 2;

                _gridCursor.Move(_direction);
            }

            if (!Mathf.Approximately(_moveDirection.x, 0f) || !Mathf.Approximately(_moveDirection.y, 0f))
            {
                var currentTime = UnityEngine.Time.unscaledTime;

                var direction = _moveDirection;
                if (direction != Vector2.zero)
                {
                    var shouldMove = true;
                    // Example: pressing at t=0 moves the cursor and sets the count to 1. At t=0.2
                    // nothing happens, since 0.3 s have not passed. At t=0.31 it moves and the
                    // count becomes 2. From then on it moves on any frame more than 0.05 s after
                    // the last step.
                    if (_consecutiveMoveCount > 0)
                    {
                        if (_consecutiveMoveCount > 1)
                        {
                            shouldMove = currentTime > _lastMoveTime + MOVE_REPEAT_RATE;
                        }
                        else
                        {
                            shouldMove = currentTime > _lastMoveTime + MOVE_REPEAT_DELAY;
                        }
                    }

                    if (shouldMove)
                    {
                        ++_consecutiveMoveCount;
                        _lastMoveTime = currentTime;
                        MoveCursor(direction);
                    }
                }
                else
                {
                    _consecutiveMoveCount = 0;
                }
            }
            else
            {
                // Releasing the direction resets the count, so the next press moves the cursor
                // immediately again.
                _consecutiveMoveCount = 0;
            }
        }
    }
}
