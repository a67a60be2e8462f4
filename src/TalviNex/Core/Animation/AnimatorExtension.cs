using System.Collections;
using UnityEngine;

namespace TalviNex.Core.Animation
{
    public static class AnimatorExtension
    {
        /// <summary>
        /// Frames given to a state just played to become the current one.
        /// </summary>
        private const int ENTER_FRAMES = 2;

        /// <summary>
        /// Waits until the state has played to its end on <paramref name="layer"/>. With
        /// <paramref name="waitForEnter"/> a state played just before is given a few frames to
        /// start; without it, or when it never starts, there is nothing to wait for.
        /// </summary>
        public static IEnumerator WaitForCompletion(this Animator animator, string stateName, int layer = 0, bool waitForEnter = true)
        {
            return WaitForCompletion(animator, Animator.StringToHash(stateName), layer, waitForEnter);
        }

        public static IEnumerator WaitForCompletion(this Animator animator, int stateHash, int layer = 0, bool waitForEnter = true)
        {
            bool IsInState()
            {
                var info = animator.GetCurrentAnimatorStateInfo(layer);
                return info.shortNameHash == stateHash || info.fullPathHash == stateHash;
            }

            for (int frame = 0; waitForEnter && frame < ENTER_FRAMES && animator && !IsInState(); frame++)
            {
                yield return null;
            }

            while (animator && animator.isActiveAndEnabled && IsInState()
                   && (animator.IsInTransition(layer) || animator.GetCurrentAnimatorStateInfo(layer).normalizedTime < 1f))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Whether the state (short name or full path hash) is the current one on <paramref name="layer"/>.
        /// </summary>
        public static bool IsStatePlaying(this Animator animator, int stateHash, int layer = 0)
        {
            var info = animator.GetCurrentAnimatorStateInfo(layer);
            return info.shortNameHash == stateHash || info.fullPathHash == stateHash;
        }
    }
}
