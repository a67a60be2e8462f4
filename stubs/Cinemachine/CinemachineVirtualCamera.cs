// Stand-in for Cinemachine.CinemachineVirtualCamera (Cinemachine 2.x), with LensSettings: lens and targets kept; its
// pipeline components are found on its object or children.
using UnityEngine;

namespace Cinemachine
{
    [System.Serializable]
    public struct LensSettings
    {
        public float FieldOfView, OrthographicSize, NearClipPlane, FarClipPlane, Dutch;
        public static LensSettings Default => new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_LookAt;
        public Transform m_Follow;
        public LensSettings m_Lens = LensSettings.Default;
        public override Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
        public override Transform Follow { get => m_Follow; set => m_Follow = value; }
        /// <summary>
        /// Returns the lens settings here; in Cinemachine, State is a CameraState holding the
        /// computed pose and lens.
        /// </summary>
        public LensSettings State => m_Lens;
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase => GetCinemachineComponent<T>() ?? gameObject.AddComponent<T>();
        public void DestroyCinemachineComponent<T>() where T : CinemachineComponentBase { var c = GetCinemachineComponent<T>(); if (c != null) Destroy(c); }
        public override void ForceCameraPosition(Vector3 pos, Quaternion rot)
        {
            base.ForceCameraPosition(pos, rot);
            var brain = CinemachineCore.Instance.FindPotentialTargetBrain(this);
            if (brain != null && brain.ActiveVirtualCamera == (ICinemachineCamera)this) brain.transform.position = pos;
        }
    }
}
