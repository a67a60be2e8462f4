// Stand-in for Cinemachine.CinemachineBasicMultiChannelPerlin (Cinemachine 2.x): noise gains kept; no shake is applied.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public ScriptableObject m_NoiseProfile;
        public Vector3 m_PivotOffset;
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
        public void ReSeed() { }
    }
}
