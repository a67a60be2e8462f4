// Stand-in for UnityEngine.RuntimeAnimatorController (Unity animation module): an asset holding its clips.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] clips = new AnimationClip[0];
        public AnimationClip[] animationClips => clips;
    }
}
