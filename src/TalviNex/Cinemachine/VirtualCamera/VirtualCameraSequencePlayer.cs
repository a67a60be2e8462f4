/*
 * Plays an ordered list of Cinemachine virtual cameras one at a time: each step is raised to top
 * priority, its blend is waited out, and then it is dropped and deactivated. One coroutine drives
 * a run, and its handle and the _isPlaying flag are shared with the cancel path. On cancel, that
 * path stops the coroutine, switches every camera off and raises the cancel event only if begin
 * has fired. The position overload first snaps a holding camera to a point with all blends forced
 * to cuts, keeps it under the first step and then releases it.
 */
using Cinemachine;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using TalviNex.Utility;

namespace TalviNex.Cinemachine.VirtualCamera
{
    public class VirtualCameraSequencePlayer : MonoBehaviour
    {
        // 상수 정의
        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        private const string FOLDOUT_PATH_EVENT = "event";
        private const string GROUP_LABEL_BUTTON = "버튼";
        private const string GROUP_PATH_BUTTON = "button";
        private const string LABEL_STARTING_POSITION_CAMERA = "시작 지점의 카메라";
        /// <summary>
        /// Step cameras at 20 outrank the starting camera at 15, which in turn outranks any camera
        /// left at 0, so the holding camera stays beneath the first step.
        /// </summary>
        private const int HIGH_PRIORITY = 20;
        private const int HOLD_PRIORITY = 15;
        private const int LOW_PRIORITY = 0;

        public int StepCount => _cameraSequenceSteps.Length;

        [SerializeField]
        private CameraSequenceStep[] _cameraSequenceSteps;
        [FormerlySerializedAs("_startHoldCamera")]
        [SerializeField]
        private CinemachineVirtualCamera _startingPositionCamera;
        [SerializeField]
        private UnityEvent<VirtualCameraSequencePlayer> _onSequenceBegin;
        [SerializeField]
        private UnityEvent<VirtualCameraSequencePlayer> _onSequenceEnd;
        [SerializeField]
        private UnityEvent<VirtualCameraSequencePlayer> _onSequenceCanceled;

        /// <summary>
        /// Handle of the latest run; only cancel clears it, not a run finishing on its own.
        /// </summary>
        private Coroutine _waitForSequenceToEndCoroutine;
        /// <summary>
        /// True only between the begin event and the end or cancel event, and it decides whether
        /// cancel is raised.
        /// </summary>
        private bool _isPlaying;

        // 단일 카메라 이동 정보 관리 클래스 
        [System.Serializable]
        private class CameraSequenceStep
        {
            [SerializeField]
            private CinemachineVirtualCamera _virtualCamera;
            [SerializeField]
            private UnityEvent<CinemachineVirtualCamera> _onStepBegin;
            [SerializeField]
            private UnityEvent<CinemachineVirtualCamera> _onStepEnd;

            internal IEnumerator BlendSingleCamera()
            {
                // A step without a camera is skipped at once, with neither step event raised.
                if (!_virtualCamera) yield break;

                _virtualCamera.gameObject.SetActive(true);
                _virtualCamera.Priority = HIGH_PRIORITY;
                _onStepBegin?.Invoke(_virtualCamera);

                // onStepEnd fires and the camera is dropped only after this wait completes, so
                // steps play strictly one after another.
                yield return new WaitCameraBlending(_virtualCamera);

                _onStepEnd?.Invoke(_virtualCamera);
                _virtualCamera.Priority = 0;
                _virtualCamera.gameObject.SetActive(false);
            }

            internal void DisableCamera()
            {
                if (!_virtualCamera) return;
                _virtualCamera.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts with every camera inactive so none takes over the view before a sequence is
        /// played.
        /// </summary>
        private void Awake()
        {
            DisableAllCameras();
        }

        private void OnDisable()
        {
            CancelSequenceInternal();
        }

        public void PlaySequence()
        {
           // A second call cancels the earlier run first, so only one coroutine drives the cameras.
           CancelSequenceInternal();
           _waitForSequenceToEndCoroutine = StartCoroutine(BlendSequenceCoroutine());
        }

        public void PlaySequence(Vector2 position)
        {
            CancelSequenceInternal();
            _waitForSequenceToEndCoroutine = StartCoroutine(BlendSequenceFromPositionCoroutine(position));
        }

        public void CancelSequenceManually()
        {
            CancelSequenceInternal();
        }

        public IEnumerator WaitForSequenceToEnd()
        {
            // Lets callers yield until the current run ends; with no run started the field is
            // null, and yielding null resumes after one frame.
            yield return _waitForSequenceToEndCoroutine;
        }

        private void CancelSequenceInternal()
        {
            if (_waitForSequenceToEndCoroutine != null)
            {
                StopCoroutine(_waitForSequenceToEndCoroutine);
                _waitForSequenceToEndCoroutine = null;
                // A run stopped during the warm-up never reaches the line that lifts the forced cuts.
                CinemachineCore.GetBlendOverride = null;
                // Cameras are turned off here as well, because a run stopped before begin skips
                // the block below.
                DisableAllCameras();
            }

            // Cancel is raised only after begin was raised; a cancel during the position warm-up
            // stops silently.
            if (_isPlaying)
            {
                DisableAllCameras();
                _isPlaying = false;
                _onSequenceCanceled?.Invoke(this);
            }
        }

        private IEnumerator BlendSequenceCoroutine()
        {
            _isPlaying = true;
            _onSequenceBegin?.Invoke(this);

            foreach (var step in _cameraSequenceSteps)
            {
                yield return step.BlendSingleCamera();
            }

            _isPlaying = false;
            _onSequenceEnd?.Invoke(this);
        }

        private IEnumerator BlendSequenceFromPositionCoroutine(Vector2 position)
        {
            // 시작 강제 카메라 설정
            if (_startingPositionCamera)
            {
                // Depth comes from the main camera, so only x and y come from the argument; for
                // (3, 4) and a camera at z -10, the forced position is (3, 4, -10).
                var zPos = CameraManager.Instance.MainCamera.transform.position.z;
                Vector3 pos = new(position.x, position.y, zPos);

                _startingPositionCamera.ForceCameraPosition(pos, Quaternion.identity);
                _startingPositionCamera.gameObject.SetActive(true);
                _startingPositionCamera.Priority = HOLD_PRIORITY;
            }
            else
            {
                Debug.LogWarning($"[{nameof(VirtualCameraSequencePlayer)}] " +
                    $"{LABEL_STARTING_POSITION_CAMERA}가 설정되지 않았습니다.", this);
            }

            // 카메라가 강제 위치로 이동할 시간 확보
            yield return WaitForCameraForceUpdateDuration();

            _isPlaying = true;
            _onSequenceBegin?.Invoke(this);

            // With no steps, the holding camera is released right after begin, and end follows in
            // the same frame.
            if (_cameraSequenceSteps.Length > 0)
            {
                yield return _cameraSequenceSteps[0].BlendSingleCamera();
            }

            // Released only after the first step finishes, so it stays beneath that step's camera
            // for its whole blend.
            if (_startingPositionCamera)
            {
                _startingPositionCamera.Priority = LOW_PRIORITY;
                _startingPositionCamera.gameObject.SetActive(false);
            }

            for (int i = 1; i < _cameraSequenceSteps.Length; i++)
            {
                yield return _cameraSequenceSteps[i].BlendSingleCamera();
            }

            _isPlaying = false;
            _onSequenceEnd?.Invoke(this);
        }

        private void DisableAllCameras()
        {
            if (_startingPositionCamera)
            {
                _startingPositionCamera.gameObject.SetActive(false);
            }

            foreach (var step in _cameraSequenceSteps)
            {
                step.DisableCamera();
            }
        }

        /// <summary>
        /// 카메라 강제 위치 설정 후 대기
        /// </summary>
        private static IEnumerator WaitForCameraForceUpdateDuration()
        {
            var endOfFrame = new WaitForEndOfFrame();

            // The override is static on CinemachineCore, so every blend cuts while it is set,
            // letting the starting camera jump to its forced position.
            CinemachineCore.GetBlendOverride = static delegate
            {
                return new CinemachineBlendDefinition()
                {
                    m_Style = CinemachineBlendDefinition.Style.Cut,
                };
            };

            // Two end-of-frame waits give Cinemachine time to apply the forced position before
            // blends are restored.
            yield return endOfFrame;
            yield return endOfFrame;

            // Cleared here, or by CancelSequenceInternal when the coroutine is stopped first.
            CinemachineCore.GetBlendOverride = null;
        }
    }
}
