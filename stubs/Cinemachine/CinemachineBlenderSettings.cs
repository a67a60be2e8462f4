// Stand-in for Cinemachine.CinemachineBlenderSettings (Cinemachine 2.x): custom blends between named cameras.
using UnityEngine;

namespace Cinemachine
{
    public sealed class CinemachineBlenderSettings : ScriptableObject
    {
        public const string kBlendFromAnyCameraLabel = "**ANY CAMERA**";

        [System.Serializable]
        public struct CustomBlend
        {
            public string m_From;
            public string m_To;
            public CinemachineBlendDefinition m_Blend;
        }

        public CustomBlend[] m_CustomBlends = new CustomBlend[0];

        public CinemachineBlendDefinition GetBlendForVirtualCameras(string fromCameraName, string toCameraName, CinemachineBlendDefinition defaultBlend)
        {
            foreach (var b in m_CustomBlends) if (b.m_From == fromCameraName && b.m_To == toCameraName) return b.m_Blend;
            foreach (var b in m_CustomBlends) if (b.m_From == kBlendFromAnyCameraLabel && b.m_To == toCameraName) return b.m_Blend;
            foreach (var b in m_CustomBlends) if (b.m_From == fromCameraName && b.m_To == kBlendFromAnyCameraLabel) return b.m_Blend;
            // Cinemachine first falls back to an ANY CAMERA to ANY CAMERA entry; this stub returns
            // defaultBlend directly.
            return defaultBlend;
        }
    }
}
