// Stand-in for Cinemachine.CinemachineBrain (Cinemachine 2.x): picks the live virtual camera (highest priority among the
// active ones, latest enabled on ties) and cuts to it; blends are not simulated.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        public enum UpdateMethod { FixedUpdate = 0, LateUpdate = 1, SmartUpdate = 2, ManualUpdate = 3 }
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);
        public CinemachineBlenderSettings m_CustomBlends;
        public UpdateMethod m_UpdateMethod = UpdateMethod.SmartUpdate;
        public bool m_IgnoreTimeScale;
        public Camera OutputCamera => GetComponent<Camera>();
        public bool IsBlending => ActiveBlend != null;
        public CinemachineBlend ActiveBlend { get; set; }
        public ICinemachineCamera ActiveVirtualCamera => CinemachineCore.Instance.TopCamera();
        public GameObject ActiveVirtualCameraGameObject => ActiveVirtualCamera?.VirtualCameraGameObject;
        public bool IsLive(ICinemachineCamera vcam) => vcam != null && vcam == ActiveVirtualCamera;
        public void ManualUpdate() => LateUpdate();

        void OnEnable() => CinemachineCore.Instance.AddBrain(this);
        void OnDisable() => CinemachineCore.Instance.RemoveBrain(this);
        /// <summary>
        /// Moves only x and y, to the live camera's Follow target or position, and keeps z and
        /// rotation, with no blending; Cinemachine's brain applies the camera's full position and
        /// rotation.
        /// </summary>
        void LateUpdate()
        {
            if (ActiveVirtualCamera is CinemachineVirtualCameraBase vcam && vcam != null)
            {
                var target = vcam is CinemachineVirtualCamera v && v.Follow != null ? v.Follow.position : vcam.transform.position;
                transform.position = new Vector3(target.x, target.y, transform.position.z);
            }
        }
    }
}
