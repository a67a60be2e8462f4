/*
 * Switches a pillar arrow between its on and off looks by killing one set of DOTween animations
 * and creating the other. PillarArea calls Activate and Deactivate as the pillar moves.
 */
using DG.Tweening;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class PillarArrow : MonoBehaviour
    {
        [SerializeField] private DOTweenAnimation[] _activateAnimations;
        [SerializeField] private DOTweenAnimation[] _deactivateAnimations;

        /// <summary>
        /// The off animations are killed first so they do not fight the new tweens.
        /// </summary>
        internal void Activate()
        {
            foreach (var animation in _deactivateAnimations)
            {
                animation.DOKill();
            }

            foreach (var animation in _activateAnimations)
            {
                animation.CreateTween();
            }
        }

        internal void Deactivate()
        {
            foreach (var animation in _activateAnimations)
            {
                animation.DOKill();
            }

            foreach (var animation in _deactivateAnimations)
            {
                animation.CreateTween();
            }
        }
    }
}
