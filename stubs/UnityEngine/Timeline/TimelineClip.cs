// Stand-in for UnityEngine.Timeline.TimelineClip (Unity Timeline): a clip's placement on its track and its asset.
namespace UnityEngine.Timeline
{
    [System.Serializable]
    public class TimelineClip
    {
        public Object asset { get; set; }
        public Object underlyingAsset { get => asset; set => asset = value; }
        public TrackAsset parentTrack { get; internal set; }
        public TrackAsset GetParentTrack() => parentTrack;
        public string displayName { get; set; } = "";
        public double start { get; set; }
        public double duration { get; set; } = 5;
        public double end => start + duration;
        public double clipIn { get; set; }
        public double timeScale { get; set; } = 1;
        public double easeInDuration { get; set; }
        public double easeOutDuration { get; set; }
        public double blendInDuration { get; set; }
        public double blendOutDuration { get; set; }
        public ClipCaps clipCaps => asset is ITimelineClipAsset a ? a.clipCaps : ClipCaps.None;
        /// <summary>
        /// Linear mapping only in this stub; Unity also applies the clip's pre- and
        /// post-extrapolation before mapping.
        /// </summary>
        public double ToLocalTime(double time) => (time - start) * timeScale + clipIn;
    }
}
