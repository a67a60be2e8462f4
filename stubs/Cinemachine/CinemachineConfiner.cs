// Stand-in for Cinemachine.CinemachineConfiner (Cinemachine 2.x): the confining shape kept; the camera is not clamped.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineConfiner : MonoBehaviour
    {
        public enum Mode { Confine2D = 0, Confine3D = 1 }
        public Mode m_ConfineMode;
        public Collider2D m_BoundingShape2D;
        public bool m_ConfineScreenEdges = true;
        public float m_Damping;
        public void InvalidatePathCache() { }
    }
}
