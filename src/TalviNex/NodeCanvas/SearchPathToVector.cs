/*
 * Starts a path search from the agent straight to Target on the Seeker and ends in success
 * immediately, so the graph learns the outcome from events the callback sends. A found path is
 * saved and the waypoint index is set to 0. If the path's total length is below
 * EndReachedDistance, OnReachEndOfPath is sent in place of OnPathSearchCompleted, and a failed
 * search sends OnPathSearchFailed.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using Pathfinding;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
	[Description("주어진 Vector3에 대한 경로를 반환합니다. 닿지 못하더라도, 갈 수 있는 데까지의 경로를 반환합니다.")]
	[System.Obsolete("MakePathToVector를 대신 사용하세요.")]
    public class SearchPathToVector : ActionTask<Seeker> {
        public BBParameter<Vector3> Target;
        /// <summary>
        /// Paths shorter than this are treated as already reached.
        /// </summary>
        public BBParameter<float> EndReachedDistance = 0.2f;
        public BBParameter<int> SaveInitialWaypointAs;
        public BBParameter<Path> SavePathAs;

        protected override string info => $"Search Path to {Target}, Save to {SavePathAs}, {SaveInitialWaypointAs}";

        protected override void OnExecute() {
            agent.StartPath(agent.transform.position, Target.value, OnPathComplete);
            EndAction(true);
        }

        static readonly string _reachEndEventName = "OnReachEndOfPath";
        static readonly string _pathSearchFailedEventName = "OnPathSearchFailed";
        static readonly string _pathSearchCompletedEventName = "OnPathSearchCompleted";
        void OnPathComplete(Path p) {
            if (!p.error) {
                SavePathAs.value = p;
                SaveInitialWaypointAs.value = 0;
                if (p.GetTotalLength() < EndReachedDistance.value) {
                    SendEvent(_reachEndEventName);
                    return;
                }
                SendEvent(_pathSearchCompletedEventName);
            } else {
                SendEvent(_pathSearchFailedEventName);
            }
        }
    }
}
