/*
 * Drives a bridge joint's animator. `TurnOn` fires the trigger, `WaitForAnimation` waits on the
 * "On" state, and `TurnOnImmediately` jumps to the end of "On" at normalized time 1, so no
 * transition plays.
 */
using System.Collections;
using TalviNex.Core.Animation;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class HotAirBalloonBridgeJoint : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        private readonly int _turnOnHash = Animator.StringToHash("TurnOn");

        public void TurnOn()
        {
            _animator.SetTrigger(_turnOnHash);
        }

        public IEnumerator WaitForAnimation()
        {
            yield return _animator.WaitForCompletion("On");
        }

        public void TurnOnImmediately()
        {
            _animator.Play("On", -1, 1f);
        }
    }
}
