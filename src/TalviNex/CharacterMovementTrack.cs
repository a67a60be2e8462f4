/*
 * A Timeline track that holds CharacterMovementClip clips and binds to a GameObject. Outside play
 * mode it gives each clip asset its TimelineClip, so the clip can resize itself.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex
{
    [TrackColor(0.2875134f, 0.8584906f, 0.8129222f)]
    [TrackClipType(typeof(CharacterMovementClip))]
    [TrackBindingType(typeof(GameObject))]
    public class CharacterMovementTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            if (!Application.isPlaying)
            {
                // Each clip asset receives the TimelineClip that wraps it, which is what
                // CharacterMovementClip.SetClipDuration writes its duration to.
                foreach (var clip in GetClips())
                {
                    if (clip.asset is CharacterMovementClip customClip)
                    {
                        customClip.Clip = clip;
                    }
                }
            }

            return base.CreateTrackMixer(graph, go, inputCount);
        }
    }
}
