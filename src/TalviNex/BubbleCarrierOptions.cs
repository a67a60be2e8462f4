/*
 * Bundles settings for a bubble carry: the constructor fixes the animation speed, carry speed,
 * DOTween ease, path and request source, while the timeout and destination area stay writable
 * afterwards.
 */
using DG.Tweening;
using TalviNex.Core.WallClimbing;
using UnityEngine;
namespace TalviNex
{
    public record BubbleCarrierOptions {
        public float TimeoutDelay;
        public ClimbingArea DestinationClimbingArea;

        internal readonly float _bubbleActivateAnimationSpeed;
        internal readonly float _carrySpeed;
        internal readonly Ease _carryEase;
        /// <summary>
        /// Stored as given, not copied; record equality compares this array by reference.
        /// </summary>
        internal readonly Vector3[] _path;
        internal readonly BubbleCarrier.RequestSource _requestSource;

        public BubbleCarrierOptions(float bubbleActivateAnimationSpeed, float carrySpeed, Ease carryEase, Vector3[] path, BubbleCarrier.RequestSource requestSource)
        {
            _bubbleActivateAnimationSpeed = bubbleActivateAnimationSpeed;
            _carrySpeed = carrySpeed;
            _carryEase = carryEase;
            _path = path;
            _requestSource = requestSource;
        }
    }
}
