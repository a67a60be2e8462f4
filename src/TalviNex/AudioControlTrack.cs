/*
 * A Timeline track for AudioControlClip assets. When its mixer is created, it copies each clip's
 * clipIn, timeScale and duration into the asset fields that CreatePlayable reads. The returned
 * mixer is a plain playable with the given input count.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex
{
    [TrackClipType(typeof(AudioControlClip))]
    public class AudioControlTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            foreach (TimelineClip clip in GetClips())
            {
                if (clip.asset is AudioControlClip clipBehaviour)
                {
                    clipBehaviour._clipIn = clip.clipIn;
                    clipBehaviour._timeScale = clip.timeScale;
                    clipBehaviour._visibleDuration = clip.duration;
                }
            }
            return Playable.Create(graph, inputCount);
        }
    }
}
