/*
 * Moves a bound GameObject along a waypoint path while a Timeline clip plays, and passes the
 * movement direction to its Animator. Each frame, the clip's local time divided by its duration
 * gives a fraction that is sampled from the waypoint. The object is placed at that point, and the
 * step from its previous position becomes the look direction. The Animator lookup runs once, on
 * the first frame that has a waypoint and a GameObject binding.
 */
using Bg.WaypointSystemForTimeline;

using TalviNex.Utility;

using UnityEngine;
using UnityEngine.Playables;

namespace TalviNex
{
    [System.Serializable]
    public class CharacterMovementBehaviour : PlayableBehaviour
    {
        public WaypointComponent Waypoint { get; set; }
        public bool UseLookDirectionNormalize { get; set; }
        private bool _initialized;
        private Animator _animator;
        private bool _hasAnimator;

        private static readonly int _lookX = Animator.StringToHash("Look X");
        private static readonly int _lookY = Animator.StringToHash("Look Y");

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            // Frames without a waypoint, or whose track binding is not a GameObject, leave the
            // object where it is.
            if (Waypoint == null || playerData is not GameObject characterObj)
                return;

            if (!_initialized)
            {
                _hasAnimator = characterObj.TryGetComponent(out _animator);
                _initialized = true;
            }

            // For example, 1.5 s into a 3 s clip gives 0.5, the midpoint of the path.
            double inputWeight = playable.GetTime() / playable.GetDuration();
            Vector3 prevPoint = characterObj.transform.position;
            Vector3 newPoint = Waypoint.GetPoint((float)inputWeight);
            characterObj.transform.position = newPoint;

            // The 3D step is normalized before it becomes a Vector2 that drops z. If the object
            // did not move, Unity's normalized returns zero.
            Vector2 lookDirection = (newPoint - prevPoint).normalized;

            // Animator parameters are written only in play mode, so scrubbing in the editor moves
            // the object without changing its look direction.
            if (Application.isPlaying && _hasAnimator)
            {
                SetLookDirection(_animator, lookDirection);
            }
        }

        private void SetLookDirection(Animator animator, Vector2 direction)
        {
            Vector2 norDir = direction;

            if (UseLookDirectionNormalize)
            {
                // When enabled, the raw direction is replaced by the result of
                // Utility.DirectionNormalize before it reaches the Animator.
                norDir = Utility.Utility.DirectionNormalize(norDir, out int dirIdx);
            }

            animator.SetFloat(_lookX, norDir.x);
            animator.SetFloat(_lookY, norDir.y);
        }
    }
}
