/*
 * When the player's own body collider enters this trigger, pauses the game, closes the default UI
 * and HUD, stops any vehicle, plays an optional camera sequence and moves the player with the
 * teleport action. The destination gate ignores trigger entries for the whole run, so arriving
 * inside it does not send the player straight back. The coroutine waits for the camera sequence
 * and then one fixed update before it resumes with the same PauseType and info object it paused
 * with, and only then re-enables the destination gate.
 */
using System.Collections;
using Opsive.Shared.Events;
using TalviNex.Cinemachine.VirtualCamera;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.Common
{
    /// <summary>
    /// 특정 트리거 영역으로 진입 시 다른 지역으로 캐릭터, 카메라를 텔레포트하는 기능 제공
    /// </summary>
    public class TeleportGate : MonoBehaviour
    {
        private const string TELEPORT_TO_POSITION_ACTION_LABEL = "위치 텔레포트 액션";

        [SerializeField]
        private TeleportGate _destinationTeleportGate;

        [SerializeField]
        private TeleportToPositionAction _teleportToPositionAction;

        [SerializeField]
        private VirtualCameraSequencePlayer _virtualCameraSequencePlayer;

        /// <summary>
        /// Set by the source gate while its teleport runs, and blocks this gate from starting a
        /// teleport of its own.
        /// </summary>
        private bool _ignoreTriggerEnter = false;



        private void OnTriggerEnter2D(Collider2D other)
        {
            if (_ignoreTriggerEnter || false == IsValidCollider())
                return;

            // Unity's bool conversion treats an unassigned or destroyed action as false, so the
            // error is logged and no teleport starts.
            if (false == _teleportToPositionAction)
            {
                Debug.LogError($"[{nameof(TeleportGate)}] 위치 텔레포트 액션이 할당되지 않았습니다.", this);
                return;
            }

            StartCoroutine(Teleport());

            bool IsValidCollider()
            {
                // 트리거 제외, 플레이어 태그 확인
                if (other.isTrigger)
                    return false;
                // Accepts only a collider on the same GameObject as its Rigidbody, so other
                // colliders on the player's child objects do not start extra teleports.
                if (false == other.attachedRigidbody || other.attachedRigidbody.gameObject != other.gameObject)
                    return false;
                return other.CompareTag("Player");
            }
        }

        private void SuppressTriggerEnter() => _ignoreTriggerEnter = true;
        private void AllowTriggerEnter() => _ignoreTriggerEnter = false;

        private static void CloseDefaultUIAndHUD()
        {
            // DefaultUI, HUD UI 끄기
            RootUI defaultUI = UIManager.GetRootUI("DefaultUI");
            RootUI hud = UIManager.GetRootUI("HUD");

            if (defaultUI)
                defaultUI.Close();

            if (hud)
                hud.Close();
        }

        private static void StopVehicle()
        {
            VehicleController vehicleController = PlayerCharacterFinder.GetComponentOfPC<VehicleController>();

            if (vehicleController)
                vehicleController.Vehicle?.Stop();
        }

        private IEnumerator Teleport()
        {
            // 도착 이동게이트 트리거 진입 무시
            if (_destinationTeleportGate)
                _destinationTeleportGate.SuppressTriggerEnter();

            var pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this);
            PauseType pauseType = PauseType.Read;
            PauseController.Pause(pauseType, pauseResumeExecuteInfo);

            CloseDefaultUIAndHUD();
            StopVehicle();

            // The camera sequence plays only when a player is assigned and has at least one step;
            // with a StepCount of 0, both the play and the wait are skipped.
            var isPlayVirtualCameraSequence = _virtualCameraSequencePlayer && _virtualCameraSequencePlayer.StepCount > 0;

            // The sequence starts from the follow camera's current position, read before the
            // teleport action moves the player.
            if (isPlayVirtualCameraSequence)
                _virtualCameraSequencePlayer.PlaySequence(CameraManager.Instance.PlayerFollowCamera.transform.position);

            _teleportToPositionAction.Execute(PlayerCharacterFinder.GameObject);

            if (isPlayVirtualCameraSequence)
                yield return _virtualCameraSequencePlayer.WaitForSequenceToEnd();

            // 텔레포트된 위치에서 루틴 시작되기 전 다음 프레임마저 뛰어넘게하여 목적지 트리거와 상호작용하는것을 보장
            yield return new WaitForFixedUpdate();

            PauseController.Resume(pauseType, pauseResumeExecuteInfo);

            // 도착 이동게이트 트리거 진입 무시 풀기
            if (_destinationTeleportGate)
                _destinationTeleportGate.AllowTriggerEnter();
        }
    }
}
