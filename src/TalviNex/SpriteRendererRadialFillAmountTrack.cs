/*
 * Declares a Timeline track that holds SpriteRendererRadialFillAmountClip clips and binds to a
 * SpriteRendererRadialFillAmount component.
 */
using UnityEngine;
using UnityEngine.Timeline;

namespace TalviNex
{
    [TrackColor(0.4593017f, 0.4481132f, 1f), TrackClipType(typeof(SpriteRendererRadialFillAmountClip)), TrackBindingType(typeof(SpriteRendererRadialFillAmount))]
    public class SpriteRendererRadialFillAmountTrack : TrackAsset { }
}
