/*
 * Action task that sets the 2D bounding shape of the CinemachineConfiner on CameraManager's player
 * follow camera, logging an error if that camera has no confiner.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using Cinemachine;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    public class SetPlayerFollowCameraConfineCollider : ActionTask {
        public BBParameter<Collider2D> CameraConfineCollider = null;
        protected override void OnExecute() {            
            // An unbound or null collider leaves the confiner as it is, and the task still ends
            // with success.
            if (CameraConfineCollider.isNoneOrNull == false) {
                CinemachineConfiner confiner
                    = CameraManager.Instance.PlayerFollowCamera.GetComponent<CinemachineConfiner>();
                if (confiner) {
                    confiner.m_BoundingShape2D = CameraConfineCollider.value;
                }
                else {
                    Debug.LogError($"[SetPlayerFollowCameraConfineCollider] CinemachineConfiner를 찾을 수 없습니다.", agent);
                }
            }
            EndAction();
        }
    }
}
