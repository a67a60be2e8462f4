/*
 * Moves a Rigidbody2D from its IMoveInput and sets the facing parameters on its Animator,
 * optionally playing a movement state. Components are cached in OnInit. Each execution reads the
 * input, updates the look floats when the input is strong enough, then either runs a MoveCommand
 * directly or passes the speed to a FixedUpdateMover.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Input;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Input")]
    public class MoveAndPlayAnimationByIMoveInput : ActionTask<Rigidbody2D>
    {
        /// <summary>
        /// Hashed once per type so SetFloat avoids string lookups every run.
        /// </summary>
        private static readonly int _lookXID = Animator.StringToHash("Look X");
        private static readonly int _lookYID = Animator.StringToHash("Look Y");

        private IMoveInput _moveInput;
        private Animator _animator;

        public BBParameter<string> MovementAnimationName = "Running";
        public BBParameter<float> MovementSpeed;
        public BBParameter<bool> PlayAnimation;

        private FixedUpdateMover _fixedUpdateMover;

        protected override string OnInit()
        {
            if (_moveInput == null)
            {
                _moveInput = agent.GetComponent<IMoveInput>();
            }
            if (_animator == null)
            {
                _animator = agent.GetComponent<Animator>();
            }

            // Fetched on every init, unlike the two fields above, so it may be null when the agent
            // has no mover.
            _fixedUpdateMover = agent.GetComponent<FixedUpdateMover>();
            return null;
        }

        protected override void OnExecute()
        {
            float horizontalLook = _moveInput.MovementInputAmount.x;
            float verticalLook = _moveInput.MovementInputAmount.y;

            // The threshold is on the squared length, about 0.55 in plain length. Input (0.5, 0)
            // gives 0.25, so the previous facing is kept for weak input.
            if (_moveInput.MovementInputAmount.sqrMagnitude > 0.3f)
            {
                _animator.SetFloat(_lookXID, horizontalLook);
                _animator.SetFloat(_lookYID, verticalLook);
            }

            if (PlayAnimation.value)
            {
                _animator.Play(MovementAnimationName.value);
            }
            
            if (_fixedUpdateMover == null)
            {
                // Without a FixedUpdateMover, the move uses this frame's input and speed right
                // away.
                ICommand moveCommand = new MoveCommand(agent, _moveInput.MovementInputAmount, MovementSpeed.value);
                moveCommand.Execute();
            }
            else
            {
                // With a mover present, only the speed is passed here, and the input is not handed
                // over by this call.
                _fixedUpdateMover.SetValues(MovementSpeed.value);
            }

            EndAction(true);
        }
    }
}
