/*
 * Turns Submit and Cancel on the UI.Fishing action map into catch and cancel calls on
 * FishingFlowController, and drives gamepad rumble from FishingFlow's events. A bite starts a
 * sustained rumble tracked by _isRumble, a touch a 0.1 second pulse in a coroutine, and
 * StartStrongRumbleWithDuration a timed rumble at 0.8 on both motors.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public class FishingFlowInputController : MonoBehaviour
    {
        [SerializeField] private FishingFlow _fishingFlow;
        [SerializeField] private FishingFlowController _fishingFlowController;

        [SerializeField] private float _lowFrequency;
        [SerializeField] private float _highFrequency;

        /// <summary>
        /// Set only by RumblePulse and cleared only by StopRumble; the input handlers use it to
        /// keep or stop the motors.
        /// </summary>
        private bool _isRumble;

        private readonly InputActionBinder _inputActionBinder = new();

        private void OnEnable()
        {
            BindInput();

            _fishingFlow.OnStartFishBiteEvent += RumblePulse;
            _fishingFlow.FishTouchEvent += RumbleOnce;
        }

        private void OnDisable()
        {
            UnbindInput();

            _fishingFlow.OnStartFishBiteEvent -= RumblePulse;
            _fishingFlow.FishTouchEvent -= RumbleOnce;
        }

        private void BindInput()
        {
            _inputActionBinder.Bind(
                ("UI.Fishing/@Submit", OnPressSubmit),
                ("UI.Fishing/@Cancel", OnPressCancel)
            );
        }

        private void UnbindInput()
        {
            _inputActionBinder.Unbind();
        }

        private void OnPressSubmit(InputAction.CallbackContext obj)
        {
            // Ignored unless FishingFlow reports fishing, so presses outside a session do nothing.
            if (obj.performed && _fishingFlow.IsFishing)
            {
                // Stopping a timed rumble coroutine leaves the motors at its speeds, so they are
                // then set to the sustained bite rumble if one is on, otherwise to zero.
                StopAllCoroutines();
                Gamepad.current?.SetMotorSpeeds(_isRumble ? _lowFrequency : 0, _isRumble ? _highFrequency : 0);
                _fishingFlowController.TryCatch();
            }
        }

        private void OnPressCancel(InputAction.CallbackContext obj)
        {
            if (obj.performed && _fishingFlow.IsFishing)
            {
                // Same motor handling as Submit, then the cancel path.
                StopAllCoroutines();
                Gamepad.current?.SetMotorSpeeds(_isRumble ? _lowFrequency : 0, _isRumble ? _highFrequency : 0);
                _fishingFlowController.TryCancel();
            }
        }

        private void RumblePulse()
        {
            // Starts only once and only with a gamepad present; with none, _isRumble stays false.
            if (!_isRumble && Gamepad.current is { } gamepad)
            {
                gamepad.SetMotorSpeeds(_lowFrequency, _highFrequency);
                _isRumble = true;
            }
        }

        public void StopRumble()
        {
            if (_isRumble && Gamepad.current is { } gamepad)
            {
                gamepad.SetMotorSpeeds(0, 0);
                _isRumble = false;
            }
        }

        private void RumbleOnce()
        {
            StartCoroutine(RumbleWhileDuration(0.1f, _lowFrequency, _highFrequency));
        }

        public void StartStrongRumbleWithDuration(float duration)
        {
            StartCoroutine(RumbleWhileDuration(duration, 0.8f, 0.8f));
        }

        /// <summary>
        /// The gamepad is read once at the start. Elapsed time sums scaled frame deltas and stops
        /// on the first frame at or past duration, then both motors stop whatever _isRumble holds.
        /// </summary>
        private IEnumerator RumbleWhileDuration(float duration, float lowFrequency, float highFrequency)
        {
            var gamepad = Gamepad.current;

            if (gamepad == null)
            {
                yield break;
            }

            gamepad.SetMotorSpeeds(lowFrequency, highFrequency);
            var elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                elapsedTime += UnityEngine.Time.deltaTime;
                yield return null;
            }

            gamepad.SetMotorSpeeds(0, 0);
        }
    }
}
