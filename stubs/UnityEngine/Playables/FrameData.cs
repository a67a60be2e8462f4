// Stand-in for UnityEngine.Playables.FrameData (Unity playables), with PlayState: what a playable is told each frame.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1, Delayed = 2 }

    public struct FrameData
    {
        public enum EvaluationType { Evaluate = 0, Playback = 1 }
        /// <summary>
        /// Unity exposes these properties as get-only; the internal setters let this stub's
        /// director fill them in.
        /// </summary>
        public ulong frameId { get; internal set; }
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        public float effectiveWeight { get; internal set; }
        public double effectiveParentSpeed { get; internal set; }
        public double effectiveSpeed { get; internal set; }
        public EvaluationType evaluationType { get; internal set; }
        public bool seekOccurred { get; internal set; }
        public bool timeLooped { get; internal set; }
        public bool timeHeld { get; internal set; }
        public PlayState effectivePlayState { get; internal set; }
    }
}
