/*
 * Moves the agent's transform directly to the last point of a blackboard path, with no movement in
 * between, and ends in success. When KeepZPosition is set, the agent keeps its current z and takes
 * only x and y from the path.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Pathfinding;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
    [Description("입력 받은 패스의 마지막 좌표로 텔레포트합니다.")]
    public class TeleportToLastPositionOfPath : ActionTask {
        public BBParameter<bool> KeepZPosition = false;
        
        public BBParameter<Path> Path;

        protected override string info => $"{Path}의 마지막 좌표로 텔레포트합니다.";

        protected override void OnExecute() {
            // The path must be set and hold at least one point for Last to return a point.
            Vector3 nextPosition = Path.value.vectorPath.Last();
            if (KeepZPosition.value) {
                nextPosition.z = agent.transform.position.z;
            }
            agent.transform.position = nextPosition;
            EndAction(true);
        }
    }
}
