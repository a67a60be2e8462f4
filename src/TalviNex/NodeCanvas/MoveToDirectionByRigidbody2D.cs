/*
 * Hands Direction and Speed to the agent's FixedUpdateMover when it has one, or otherwise executes
 * a one-off MoveCommand, and ends in the same call.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Movement")]
    [ParadoxNotion.Design.Description("입력 받은 방향을 향해 움직이게 합니다.")]
    public class MoveToDirectionByRigidbody2D : global::NodeCanvas.Framework.ActionTask<Rigidbody2D>
    {
        public global::NodeCanvas.Framework.BBParameter<Vector3> Direction;
        public global::NodeCanvas.Framework.BBParameter<float> Speed;
        private FixedUpdateMover _fixedUpdateMover;
        protected override string info
        {
            get
            {
                return string.Format(string.Format("Move to {0} as {1}", Direction, Speed));
            }
        }

        #region 노드 메서드
        protected override string OnInit()
        {
            // Looked up once at init, so a FixedUpdateMover added later is not seen; returning
            // null reports no init error.
            _fixedUpdateMover = agent.GetComponent<FixedUpdateMover>();
            return null;
        }

        protected override void OnExecute()
        {
            if (_fixedUpdateMover == null)
            {
                MoveCommand moveCommand = new MoveCommand(agent, Direction.value, Speed.value);
                moveCommand.Execute();
            }
            else
            {
                // The mover receives the values, and the action ends without waiting for the
                // movement.
                _fixedUpdateMover.SetValues(Direction.value, Speed.value);
            }
            EndAction();
        }
        #endregion
    }
}
