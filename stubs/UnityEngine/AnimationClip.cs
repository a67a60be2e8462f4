// Stand-in for UnityEngine.AnimationClip (Unity animation module), with AnimationEvent and AnimationState: clip data kept, not sampled.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public bool empty => length <= 0f;
        public void AddEvent(AnimationEvent evt)
        {
            var list = new System.Collections.Generic.List<AnimationEvent>(events) { evt };
            events = list.ToArray();
        }
        /// <summary>
        /// SampleAnimation is empty in this stub, unlike Unity, which poses the GameObject at the
        /// given time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }


    public sealed class AnimationEvent
    {
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public string functionName = "";
        public float time;
        public AnimationState animationState => null;
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; }
    }

    public sealed class AnimationState
    {
        public string name;
        public float time, normalizedTime, speed = 1f, length;
        public AnimationClip clip;
    }
}
