// Stand-in for Cinemachine.CinemachineVirtualCameraBase (Cinemachine 2.x), with ICinemachineCamera: priority, targets and
// forced position kept; the brain picks the live camera by priority.
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }
        int Priority { get; set; }
        Transform LookAt { get; set; }
        Transform Follow { get; set; }
        GameObject VirtualCameraGameObject { get; }
        bool IsValid { get; }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;
        public string Name => name;
        public int Priority { get => m_Priority; set => m_Priority = value; }
        public abstract Transform LookAt { get; set; }
        public abstract Transform Follow { get; set; }
        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
        public bool IsValid => this != null;
        public bool PreviousStateIsValid { get; set; }
        public bool IsLive => CinemachineCore.Instance.IsLive(this);
        public virtual void ForceCameraPosition(Vector3 pos, Quaternion rot) { transform.position = pos; transform.rotation = rot; }
        public virtual void OnTargetObjectWarped(Transform target, Vector3 positionDelta) { }
        /// <summary>
        /// This method does nothing in this stub, unlike Cinemachine, which puts this camera first
        /// among cameras of the same priority.
        /// </summary>
        public void MoveToTopOfPrioritySubqueue() { }
    }
}
