// Stand-in for UnityEngine.Timeline.ClipCaps (Unity Timeline), with ITimelineClipAsset: what a clip asset supports.
namespace UnityEngine.Timeline
{
    [System.Flags]
    public enum ClipCaps { None = 0, Looping = 1, Extrapolation = 2, ClipIn = 4, SpeedMultiplier = 8, Blending = 16, AutoScale = 40, All = -1 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }
}
