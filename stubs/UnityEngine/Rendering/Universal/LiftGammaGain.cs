// Stand-in for UnityEngine.Rendering.Universal.LiftGammaGain (URP post-processing): the lift, gamma and gain values kept.
namespace UnityEngine.Rendering.Universal
{
    public sealed class LiftGammaGain : VolumeComponent
    {
        public Vector4Parameter lift = new Vector4Parameter(new Vector4(1f, 1f, 1f, 0f));
        public Vector4Parameter gamma = new Vector4Parameter(new Vector4(1f, 1f, 1f, 0f));
        public Vector4Parameter gain = new Vector4Parameter(new Vector4(1f, 1f, 1f, 0f));
    }
}
