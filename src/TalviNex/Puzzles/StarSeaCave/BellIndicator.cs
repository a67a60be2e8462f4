/*
 * Drives one bell indicator's Animator. TurnOn fires the TurnOn trigger, TurnOnImmediately jumps
 * straight to the On state, and WaitForTurnOn yields until the Turn_On animation on layer 0
 * completes.
 */
using TalviNex.Core.Animation;
using System.Collections;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class BellIndicator : MonoBehaviour
    {
        // Component
        [SerializeField, NaughtyAttributes.Label("애니메이터")]
        private Animator _animator;

        // Property
        private readonly int _turnOnHash = Animator.StringToHash("TurnOn");


        public void TurnOn()
        {
            _animator.SetTrigger(_turnOnHash);
        }
        public void TurnOnImmediately()
        {
            // The random normalized start time keeps indicators turned on this way from looping in
            // step with each other.
            _animator.Play("On", -1, Random.Range(0f, 1f));
        }

        public IEnumerator WaitForTurnOn()
        {
            yield return _animator.WaitForCompletion("Turn_On", 0, true);
        }
    }
}
