/*
 * Copies the agent's IMoveInput.MovementInputAmount into SaveAs each time it runs and succeeds at
 * once.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Input;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Input")]
    public class GetMovementInputAmount : ActionTask<Transform> {
        public BBParameter<Vector2> SaveAs;

        private IMoveInput _moveInput;

        /// <summary>
        /// Looks up the IMoveInput component only while none is cached, so later inits keep the
        /// first one.
        /// </summary>
        protected override string OnInit() {
            if (_moveInput == null) {
                _moveInput = agent.GetComponent<IMoveInput>();
            }
            return null;
        }

        protected override void OnExecute() {
            SaveAs.value = _moveInput.MovementInputAmount;
            EndAction(true);
        }
    }
}
