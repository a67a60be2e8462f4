// Stand-in for Cinemachine.CinemachineComponentBase (Cinemachine 2.x): a pipeline stage of a virtual camera.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera => GetComponentInParent<CinemachineVirtualCameraBase>();
        public Transform FollowTarget => VirtualCamera != null ? VirtualCamera.Follow : null;
        public Transform LookAtTarget => VirtualCamera != null ? VirtualCamera.LookAt : null;
        public virtual bool IsValid => enabled;
    }
}
