/*
 * Sets the facing floats on several animators from the agent's IMoveInput, optionally plays each
 * one's state at AnimationSpeed, then moves the Rigidbody2D. The move is done by a MoveCommand or
 * by handing the speed to a FixedUpdateMover.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Input;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Input")]
    public class MoveAndPlayMultiAnimationByIMoveInput : ActionTask<Rigidbody2D>
    {
        private static readonly int _lookXID = Animator.StringToHash("Look X");
        private static readonly int _lookYID = Animator.StringToHash("Look Y");

        public BBParameter<AnimatorPlayerWithStateName[]> AnimatorPlayers;
        public BBParameter<float> MovementSpeed;
        public BBParameter<bool> PlayAnimation;
        public BBParameter<float> AnimationSpeed;

        private IMoveInput _moveInput;
        /// <summary>
        /// Fetched on every init and may be null, which selects the direct MoveCommand path.
        /// </summary>
        private FixedUpdateMover _fixedUpdateMover;

        protected override string OnInit()
        {
            if (_moveInput == null)
            {
                _moveInput = agent.GetComponent<IMoveInput>();
            }
            _fixedUpdateMover = agent.GetComponent<FixedUpdateMover>();
            return null;
        }

        protected override void OnExecute()
        {
            float horizontalLook = _moveInput.MovementInputAmount.x;
            float verticalLook = _moveInput.MovementInputAmount.y;

            var animators = AnimatorPlayers.value;
            // Every animator gets the look floats on each run, with no input threshold, so zero
            // input writes (0, 0) and resets facing.
            for (int i = 0; i < animators.Length; ++i)
            {
                var animator = animators[i];
                animator.Animator.value.SetFloat(_lookXID, horizontalLook);
                animator.Animator.value.SetFloat(_lookYID, verticalLook);
                
                if (PlayAnimation.value)
                {
                    // Each entry plays its own state, at the shared AnimationSpeed.
                    animator.Play(AnimationSpeed.value);
                }
            }

            // Without a mover the body moves at once, and with one only the speed is handed over.
            if (_fixedUpdateMover == null)
            {
                ICommand moveCommand = new MoveCommand(agent, _moveInput.MovementInputAmount, MovementSpeed.value);
                moveCommand.Execute();
            }
            else
            {
                _fixedUpdateMover.SetValues(MovementSpeed.value);
            }

            EndAction(true);
        }
    }
}
