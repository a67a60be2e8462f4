/*
 * When the player's own body collider enters this trigger, pauses the game, dismounts any vehicle,
 * plays the enter timeline together with a camera sequence, then plays the exit timeline, and
 * resumes. The destination gate is disabled for the whole run, so the arriving player does not
 * trigger it. The two directors and the sequence player are used without checks, so all three must
 * be assigned.
 */
using System.Collections;
using Cinemachine;
using TalviNex.Cinemachine.VirtualCamera;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.Common
{
    /// <summary>
    /// 특정 트리거 영역으로 진입 시 연출(타임라인, 시네머신) 후 다른 지역으로 캐릭터, 카메라를 텔레포트하는 기능 제공
    /// </summary>
    public class TimelineGate : MonoBehaviour
    {
        [SerializeField]
        private TimelineGate _destinationTimelineGate;

        [SerializeField]
        private PlayableDirector _enterPlayableDirector;


        [SerializeField]
        private PlayableDirector _exitPlayableDirector;

        [SerializeField]
        private VirtualCameraSequencePlayer _virtualCameraSequencePlayer;

        [System.Obsolete]
        [SerializeField]
        private CinemachineVirtualCamera[] _virtualCameras;

        /// <summary>
        /// Set by the source gate while its timeline runs, and stops this gate from starting its
        /// own.
        /// </summary>
        private bool _isDisabled = false;



        private void OnTriggerEnter2D(Collider2D other)
        {
            if (_isDisabled || false == IsValidCollider())
                return;

            StartCoroutine(PlayTimeline());

            bool IsValidCollider()
            {
                // 트리거 제외, 플레이어 태그 확인
                if (other.isTrigger)
                    return false;
                if (false == other.attachedRigidbody || other.attachedRigidbody.gameObject != other.gameObject)
                    return false;
                return other.CompareTag("Player");
            }
        }

        private void DisableGate() => _isDisabled = true;
        private void EnableGate() => _isDisabled = false;

        private IEnumerator PlayTimeline()
        {
            if (_destinationTimelineGate)
                _destinationTimelineGate.DisableGate();

            var pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this);
            PauseType pauseType = PauseType.Read;
            PauseController.Pause(pauseType, pauseResumeExecuteInfo);

            // 탈것 내리기
            {
                // Yields one frame after pausing before checking the player's vehicle driver.
                yield return null;

                VehicleDriver playerVehicleDriver = PlayerCharacterFinder.GetComponentOfPC<VehicleDriver>();

                if (playerVehicleDriver && playerVehicleDriver.IsMounted)
                {
                    playerVehicleDriver.RequestDismount(true);
                    // This wait is counted in real time, so Time.timeScale does not change it; the
                    // coroutine then waits until the driver reports that it is no longer mounted.
                    yield return new WaitForSecondsRealtime(0.75f);
                    yield return new WaitUntil(() => false == playerVehicleDriver.IsMounted);
                }
            }

            _enterPlayableDirector.Play();
            _virtualCameraSequencePlayer.PlaySequence();
            yield return _virtualCameraSequencePlayer.WaitForSequenceToEnd();
            // The enter director is stopped as soon as the camera sequence ends, so the sequence
            // sets how long this step lasts, not the timeline's length.
            _enterPlayableDirector.Stop();

            _exitPlayableDirector.Play();
            // The exit timeline's length is awaited in scaled time, so this wait follows
            // UnityEngine.Time.timeScale while paused.
            yield return new WaitForSeconds((float)_exitPlayableDirector.duration);

            PauseController.Resume(pauseType, pauseResumeExecuteInfo);

            // Re-enabled only after Resume, so the destination cannot fire during the exit
            // timeline.
            if (_destinationTimelineGate)
                _destinationTimelineGate.EnableGate();
        }
    }
}
