/*
 * Drives one gatepost's animator. On enable it writes the facing direction as dirX/dirY floats. On
 * request it either plays the turn-off animation with its disappearance or jumps straight to the
 * Off state. SignalGate finds these posts among its children, calling TurnOff when opening and
 * TurnOffImmediately when loading a completed state.
 */
using System.Collections;
using TalviNex.Core.Animation;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class SignalGatepost : MonoBehaviour
    {
        /// <summary>
        /// Declared as flags, but SetDirection matches exact values only. A combined value such as
        /// Left | Up falls to the default arm of both switches and yields (0, 0).
        /// </summary>
        [System.Flags]
        private enum Direction
        {
            Left = 1 << 0,
            Right = 1 << 1,
            Up = 1 << 2,
            Down = 1 << 3,
        }

        readonly int _turnOffHash = Animator.StringToHash("TurnOff");
        readonly int _dirYHash = Animator.StringToHash("dirY");
        readonly int _dirXHash = Animator.StringToHash("dirX");

        [SerializeField]
        private Animator _animator;

        [SerializeField, NaughtyAttributes.Label("문기둥 방향")]
        private Direction _doorDirection = Direction.Down;

        [FormerlySerializedAs("_spriteDisappearer")]
        [SerializeField]
        private DisappearObject _disappearObject;

        private void OnEnable()
        {
            SetDirection();
        }

        public void TurnOffImmediately()
        {
            _disappearObject.DisappearImmediately();
            _animator.Play("Off");
        }

        public IEnumerator TurnOff()
        {
            // The disappearance starts before the animation trigger, so both run together. The
            // coroutine then waits for the TurnOff state to finish and afterwards for the
            // disappearance.
            _disappearObject.Disappear();
            _animator.SetTrigger(_turnOffHash);
            yield return _animator.WaitForCompletion("TurnOff");

            yield return _disappearObject.WaitForDisappear();
        }

        /// <summary>
        /// Runs from OnEnable and from an inspector button. For example, Left gives dirX -1 and
        /// dirY 0, while Down gives dirX 0 and dirY -1.
        /// </summary>
        [NaughtyAttributes.Button("(플레이 시점에만 가능) 문기둥 방향을 애니메이터에 주입",
            NaughtyAttributes.EButtonEnableMode.Always)]
        private void SetDirection()
        {
            var dirXFloat = (float)(_doorDirection switch
            {
                Direction.Left => -1,
                Direction.Right => 1,
                _ => 0,
            });

            var dirYFloat = (float)(_doorDirection switch
            {
                Direction.Up => 1,
                Direction.Down => -1,
                _ => 0,
            });

            _animator.SetFloat(_dirXHash, dirXFloat);
            _animator.SetFloat(_dirYHash, dirYFloat);
        }
    }
}
