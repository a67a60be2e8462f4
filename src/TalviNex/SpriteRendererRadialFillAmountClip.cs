/*
 * The clip asset for the radial fill track. Each playable is cloned by ScriptPlayable.Create from
 * the template behaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex
{
    [System.Serializable]
    public class SpriteRendererRadialFillAmountClip : PlayableAsset, ITimelineClipAsset
    {
        /// <summary>
        /// With ClipCaps.None, Timeline offers no blending, looping, speed or extrapolation for
        /// these clips.
        /// </summary>
        public ClipCaps clipCaps => ClipCaps.None;

        public SpriteRendererRadialFillAmountBehaviour template = new SpriteRendererRadialFillAmountBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<SpriteRendererRadialFillAmountBehaviour>.Create(graph, template);
        }
    }
}
