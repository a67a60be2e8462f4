/*
 * Drives an Image's fill amount as a hold progress bar for an input action. While the component is
 * enabled, the action's started, performed and canceled callbacks set or clear a pressed flag.
 * Update accumulates time while pressed; after a short delay it raises a start event once and maps
 * the remaining hold time to fill. Performed raises the end event, and every press, release,
 * completion, enable and disable resets the fill and raises the reset event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex
{
    [RequireComponent(typeof(Image))]
    public class UIHoldProgressIndicator : MonoBehaviour
    {
        [FormerlySerializedAs("_action")]
        [SerializeField]
        private InputActionReference _actionReference;

        [SerializeField]
        private bool _useUnscaleTime = false;

        [Space]
        [SerializeField]
        private UnityEvent _onStartHold = new UnityEvent();

        [SerializeField]
        private UnityEvent _onEndHold = new UnityEvent();

        [SerializeField]
        private UnityEvent _onReset = new UnityEvent();

        private Image _progressIndicatorImage;

        private InputAction _inputAction;

        private bool _isPressed;

        private bool _isFirstDisplayed = true;

        private float _holdDuration;

        private float _tick;

        /// <summary>
        /// Delay in seconds before progress shows; a press released sooner never raises
        /// _onStartHold.
        /// </summary>
        private const float _displayTime = 0.3f;

        private void Awake()
        {
            _progressIndicatorImage = GetComponent<Image>();

            // The action is resolved once here, so changing the reference later has no effect.
            _inputAction = _actionReference.action;
        }

        private void OnEnable()
        {
            if (_inputAction != null)
            {
                _inputAction.started += OnButtonPressed;
                _inputAction.performed += OnButtonPerformed;
                _inputAction.canceled += OnButtonReleased;
            }

            ResetProgressIndicator();
        }

        private void OnDisable()
        {
            if (_inputAction != null)
            {
                _inputAction.started -= OnButtonPressed;
                _inputAction.performed -= OnButtonPerformed;
                _inputAction.canceled -= OnButtonReleased;
            }

            _isPressed = false;
            ResetProgressIndicator();
        }

        private void Update()
        {
            if (_isPressed)
            {
                _tick += _useUnscaleTime ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;

                if (_tick >= _displayTime)
                {
                    if (_isFirstDisplayed)
                    {
                        _onStartHold.Invoke();
                        _isFirstDisplayed = false;
                    }
                    
                    // Fill runs from 0 at _displayTime to 1 at _holdDuration. With a 1 second hold
                    // and _tick at 0.65, it is (0.65 - 0.3) / (1 - 0.3) = 0.5.
                    _progressIndicatorImage.fillAmount = (_tick - _displayTime) / (_holdDuration - _displayTime);
                }
            }
        }

        private void OnButtonPressed(InputAction.CallbackContext value)
        {
            _isPressed = true;
            // Resetting here zeroes _tick, so each press is timed from its own start.
            ResetProgressIndicator();

            // 홀드 시간을 세팅
            var interaction = value.interaction as HoldInteraction;

            // _holdDuration changes only when the started callback comes from a HoldInteraction;
            // otherwise the previous value is kept. A duration of zero or less falls back to the
            // project's default hold time.
            if (interaction != null)
            {
                _holdDuration = interaction.duration > 0f ? interaction.duration : InputSystem.settings.defaultHoldTime;
            }
        }

        private void OnButtonReleased(InputAction.CallbackContext value)
        {
            _isPressed = false;
            ResetProgressIndicator();
        }

        private void OnButtonPerformed(InputAction.CallbackContext value)
        {
            _onEndHold.Invoke();
            _isPressed = false;
            ResetProgressIndicator();
        }

        private void ResetProgressIndicator()
        {
            _tick = 0f;
            _progressIndicatorImage.fillAmount = 0f;
            _onReset.Invoke();
            _isFirstDisplayed = true;
        }
    }
}
