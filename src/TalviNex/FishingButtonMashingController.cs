/*
 * Runs the mashing phase between hook and catch and turns the mashing controller's outcome into a
 * call on the flow controller. StartButtonMashingGame shows the UI, switches input to the mashing
 * map and starts the mashing. The controller's complete, failed and canceled events all pass
 * through End, which undoes those changes once. Completion lands the fish, while failure and
 * cancel both fail the flow.
 */
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The reel-in after a fish is hooked: a button-mashing game (ButtonMashingController with its gauge) whose
    /// success lands the fish and whose failure loses it, reported to the FishingFlowController. The action map
    /// the mashing buttons live in, if any, is switched to while it runs.
    /// </summary>
    public class FishingButtonMashingController : MonoBehaviour
    {
        [SerializeField] private FishingFlowController _fishingFlowController;
        [SerializeField] private ButtonMashingController _buttonMashingController;
        [SerializeField] private GameObject _mashingUIRoot;
        [SerializeField] private string _mashingActionMap = string.Empty;

        /// <summary>
        /// True from a successful start until the first outcome; End uses it so that only one
        /// outcome per game is reported.
        /// </summary>
        private bool _isPlaying;

        public bool IsPlaying => _isPlaying;

        private void OnEnable()
        {
            if (_buttonMashingController == null)
                return;

            // Subscriptions are made here and undone in OnDisable, so a disabled component ignores
            // mashing events.
            _buttonMashingController.OnMashingComplete += OnSuccess;
            _buttonMashingController.OnMashingFailed += OnFail;
            // Cancelling counts as a failure.
            _buttonMashingController.OnMashingCanceled += OnFail;
        }

        private void OnDisable()
        {
            if (_buttonMashingController == null)
                return;

            _buttonMashingController.OnMashingComplete -= OnSuccess;
            _buttonMashingController.OnMashingFailed -= OnFail;
            _buttonMashingController.OnMashingCanceled -= OnFail;
        }

        public void StartButtonMashingGame()
        {
            if (_buttonMashingController == null)
            {
                Debug.LogError($"[{nameof(FishingButtonMashingController)}] ButtonMashingController가 없습니다.");
                // Without a mashing controller the fishing fails at once instead of waiting for an
                // outcome that cannot come.
                _fishingFlowController?.DoFail();
                return;
            }

            _isPlaying = true;
            if (_mashingUIRoot != null)
                _mashingUIRoot.SetActive(true);
            if (!string.IsNullOrEmpty(_mashingActionMap))
                GameInputManager.SwitchCurrentActionMapWithBinding(_mashingActionMap);

            _buttonMashingController.InvokeMashingStartEvent();
        }

        private void OnSuccess()
        {
            if (!End())
                return;

            _fishingFlowController?.InvokeFishingSuccessEvent();
        }

        private void OnFail()
        {
            if (!End())
                return;

            _fishingFlowController?.DoFail();
        }

        private bool End()
        {
            // A second outcome after the first, or one without a started game, returns false so
            // the flow controller is not told twice.
            if (!_isPlaying)
                return false;

            _isPlaying = false;
            if (_mashingUIRoot != null)
                _mashingUIRoot.SetActive(false);
            if (!string.IsNullOrEmpty(_mashingActionMap))
                GameInputManager.SwitchCurrentActionMapToPreviousActionMap();

            return true;
        }
    }
}
