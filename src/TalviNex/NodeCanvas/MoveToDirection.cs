/*
 * Moves the agent once along Direction at Speed through a MoveCommand, and ends in the same call.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Movement")]
    [ParadoxNotion.Design.Description("입력 받은 방향을 향해 움직이게 합니다.")]
    public class MoveToDirection : global::NodeCanvas.Framework.ActionTask<Transform>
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
        protected override void OnExecute()
        {
            // A new command is built on each execution from the current blackboard values and
            // executed once.
            MoveCommand moveCommand = new MoveCommand(agent, Direction.value, Speed.value);
            moveCommand.Execute();
            EndAction();
        }
        #endregion
    }
}
