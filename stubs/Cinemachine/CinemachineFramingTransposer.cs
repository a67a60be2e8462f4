// Stand-in for Cinemachine.CinemachineFramingTransposer (Cinemachine 2.x): framing settings kept.
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// Only holds settings here; Cinemachine's component also positions the camera from them.
    /// </summary>
    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_LookaheadTime;
        public float m_LookaheadSmoothing;
        public bool m_LookaheadIgnoreY;
        public Vector3 m_TrackedObjectOffset;
        public float m_XDamping = 1f, m_YDamping = 1f, m_ZDamping = 1f;
        public float m_ScreenX = 0.5f, m_ScreenY = 0.5f, m_CameraDistance = 10f;
        public float m_DeadZoneWidth, m_DeadZoneHeight;
        public float m_SoftZoneWidth = 0.8f, m_SoftZoneHeight = 0.8f;
    }
}
