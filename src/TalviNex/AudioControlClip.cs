/*
 * A Timeline clip asset that builds an AudioControlBehaviour playable from Template. It copies in
 * the clip-in, time scale and visible duration that AudioControlTrack writes into its fields.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex
{
    [Serializable]
    public class AudioControlClip : PlayableAsset, ITimelineClipAsset
    {
        public AudioControlBehaviour Template = new AudioControlBehaviour();

        [HideInInspector] public double _clipIn; // bound by track
        [HideInInspector] public double _timeScale = 1.0; // bound by track
        [HideInInspector] public double _visibleDuration; // bound by track

        /// <summary>
        /// Lets the editor set a clip-in offset, a speed multiplier and blending on these clips.
        /// </summary>
        public ClipCaps clipCaps =>
            ClipCaps.ClipIn
            | ClipCaps.SpeedMultiplier
            | ClipCaps.Blending;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            ScriptPlayable<AudioControlBehaviour> playable = ScriptPlayable<AudioControlBehaviour>.Create(graph, Template);
            AudioControlBehaviour behaviour = playable.GetBehaviour();
            behaviour.ClipIn = (float) _clipIn;
            // Keeps Speed positive, matching the floors used for division and pitch in the
            // behaviour.
            behaviour.Speed = Mathf.Max(0.0001f, (float) _timeScale);
            behaviour.VisibleDuration = (float) _visibleDuration;
            return playable;
        }
    }
}
