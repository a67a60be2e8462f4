/*
 * Starts a random-walk path search on the Seeker and ends in success at once, before the search
 * finishes. The result therefore reaches the graph only through events sent from the callback.
 * Lengths are world units scaled by 1000. On success the callback saves the path and sets the
 * waypoint index to 0. A path shorter than 0.2 sends OnReachEndOfPath instead of
 * OnPathSearchCompleted.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using Pathfinding;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
	[Description("월드 유닛을 기준으로 랜덤한 경로를 반환합니다.")]
	[System.Obsolete("MakeRandomPath를 대신 사용하세요.")]
    public class MakeRandomPath_Obsolete : ActionTask<Seeker> {
        public BBParameter<int> MinUnitToMove = 1;
        public BBParameter<int> MaxUnitToMove = 2;
        public BBParameter<int> SaveInitialWaypointAs;
        public BBParameter<Path> SavePathAs;

        /// <summary>
        /// Paths shorter than this many units count as already at their end.
        /// </summary>
        float _endReachedDistance = 0.2f;

        protected override string info =>
            $"Search Path Randomly between {MinUnitToMove} to {MaxUnitToMove}, Save to {SavePathAs}, {SaveInitialWaypointAs}";

        protected override void OnExecute() {
			int randomLength = Random.Range(MinUnitToMove.value * 1000, MaxUnitToMove.value * 1000);
			RandomPath path = RandomPath.Construct(agent.transform.position, randomLength);
		    path.spread = MaxUnitToMove.value * 1000;

		    agent.StartPath(path, OnPathComplete);
			// Runs right after the search is queued, and the callback never calls EndAction.
			EndAction(true);
		}

        static readonly string _reachEndEventName = "OnReachEndOfPath";
        static readonly string _pathSearchFailedEventName = "OnPathSearchFailed";
        static readonly string _pathSearchCompletedEventName = "OnPathSearchCompleted";
        void OnPathComplete(Path p) {
            if (!p.error) {
                SavePathAs.value = p;
                SaveInitialWaypointAs.value = 0;
                if (p.GetTotalLength() < _endReachedDistance) {
                    SendEvent(_reachEndEventName);
                    return;
                }
                SendEvent(_pathSearchCompletedEventName);
            } else {
                // On error the saved path and waypoint are left as they were.
                SendEvent(_pathSearchFailedEventName);
            }
        }
    }
}
