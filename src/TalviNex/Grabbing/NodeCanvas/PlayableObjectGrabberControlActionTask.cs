/*
 * Adds player input to the grabber control task: pressing the release action prepares a release
 * and shows the indicator. Letting the release action go while prepared calls Release on the
 * grabber. The cancel action, a disabled cancel action, or AllowRelease being false cancels the
 * preparation.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Grabbing.NodeCanvas
{
    [Category("✫ TalviNex/Grabbing")]
    [Description("[OnFSMUpdate 전용] ObjectGrabber를 사용자 입력으로 제어합니다.")]
    public class PlayableObjectGrabberControlActionTask : ObjectGrabberControlActionTask
    {
        [Tooltip("사용자가 오브젝트를 내려놓을 때 사용하는 입력 에셋을 지정하세요.")]
        public BBParameter<InputActionReference> ReleaseInput;

        [Tooltip("사용자가 내려놓는 것을 취소할 때 사용하는 입력 에셋을 지정하세요.")]
        public BBParameter<InputActionReference> CancelReleaseInput;

        protected InputAction _releaseAction;
        protected InputAction _cancelReleaseAction;

        /// <summary>
        /// Both input actions must resolve, as well as the grabber, or every update does nothing.
        /// </summary>
        protected override bool _isValidTask => base._isValidTask && _releaseAction != null && _cancelReleaseAction != null;

        protected override void EnsureInitializeTask()
        {
            if (_initialized) return;

            // An unset InputActionReference gives null, which makes the task invalid.
            _releaseAction = ReleaseInput.value ? ReleaseInput.value.ToGameInputManagerAction() : null;
            _cancelReleaseAction = CancelReleaseInput.value ? CancelReleaseInput.value.ToGameInputManagerAction() : null;

            // The actions are resolved before this call because the base initialization runs
            // OnUpdate, which checks _isValidTask.
            base.EnsureInitializeTask();

            // After an invalid setup only the error is logged; the base has already marked the
            // task initialized, so it stays idle until stopped.
            if (!_isValidTask)
            {
                Debug.LogError($"[{nameof(PlayableObjectGrabberControlActionTask)}] " +
                    $"입력 액션이 설정되지 않았습니다. ({ReleaseInput.value} / {CancelReleaseInput.value})");
                return;
            }
        }

        protected override void OnUpdate()
        {
            if (!_isValidTask) return;

            // The indicator is updated before the input is read, so a cancel made this frame shows
            // on the next frame's update.
            base.OnUpdate();

            UpdateInput();
        }

        protected void UpdateInput()
        {
            // 초기화 후 일정 시간까지는 키 체크를 하지 않기에
            // (마우스 화면 밖 입력 PerformedThisFrame을 씬 시작 시 맨 왼쪽 아래가 찍히는 마우스 처리를 막기 위해)
            if (elapsedTime < 0.2f) return;

            // AllowRelease false cancels any preparation on every frame it stays false.
            if (!_grabber.AllowRelease)
            {
                _isPrepareRelease = false;
                return;
            }

            bool prevCanRelease = _isPrepareRelease;
            // With |=, a press only turns preparation on, and it stays on until a cancel; the
            // indicator is refreshed only on that false-to-true change.
            _isPrepareRelease |= _releaseAction.WasPressedThisFrame();
            if (prevCanRelease != _isPrepareRelease) UpdateIndicator();

            // 놓기 취소 키가 Enable 상태가 아닌 경우 (== 비활성)
            // 이 true를 반환합니다.
            if (!_cancelReleaseAction.enabled || _cancelReleaseAction.WasPressedThisFrame())
            {
                _isPrepareRelease = false;
            }

            // Press in one frame to prepare, hold, and let go in a later frame to release; if
            // press and let-go fall in the same frame, both happen in that frame.
            if (_isPrepareRelease && _releaseAction.WasReleasedThisFrame())
            {
                _grabber.Release(out bool released);
                // Only a failed release cancels preparation here.
                if (!released) _isPrepareRelease = false;
            }
        }

        protected override void OnStop()
        {
            // Cleared so the next OnExecute resolves the input actions again before the base
            // resets _initialized.
            _releaseAction = null;
            _cancelReleaseAction = null;

            base.OnStop();
        }
    }
}
