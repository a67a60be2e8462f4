/*
 * Writes the total length of a blackboard path, as the pathfinding library reports it, into a
 * float variable and ends in success. The path must already be set.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Pathfinding;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
    [Description("주어진 경로의 총 길이를 반환합니다.")]
    public class GetPathTotalLength : ActionTask {
        public BBParameter<Path> Path;
        public BBParameter<float> TotalLength;

        protected override void OnExecute() {
            TotalLength.value = Path.value.GetTotalLength();
            EndAction();
        }
    }
}
