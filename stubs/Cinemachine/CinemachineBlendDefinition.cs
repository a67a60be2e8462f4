// Stand-in for Cinemachine.CinemachineBlendDefinition (Cinemachine 2.x): a blend style and duration.
namespace Cinemachine
{
    [System.Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style { Cut = 0, EaseInOut = 1, EaseIn = 2, EaseOut = 3, HardIn = 4, HardOut = 5, Linear = 6, Custom = 7 }
        public Style m_Style;
        public float m_Time;
        public UnityEngine.AnimationCurve m_CustomCurve;
        public CinemachineBlendDefinition(Style style, float time) { m_Style = style; m_Time = time; m_CustomCurve = null; }
        public float BlendTime => m_Style == Style.Cut ? 0f : m_Time;
    }
}
