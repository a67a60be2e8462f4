/*
 * Steers an agent along a computed path by picking the waypoint it should head for and storing the
 * flat 2D direction to it. On each run the blackboard waypoint index moves past every waypoint
 * already within NextWaypointDistance, stopping at the last one, and then the direction is
 * written. Being inside that distance of the last waypoint sends OnReachEndOfPath, and the action
 * still ends in success. A missing path makes the action fail without touching the outputs.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using Pathfinding;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
    public class GetDirectionToCurrentWaypointOfPath : ActionTask<Transform> {
        /// <summary>
        /// Index into the path's vectorPath. It is read and written back on every run, so progress
        /// carries over between executions and is never reset here.
        /// </summary>
        public BBParameter<int> Waypoint;
        public BBParameter<float> NextWaypointDistance = 0.25f;
        public BBParameter<Vector3> SaveDirectionToWaypointAs;
        public BBParameter<Path> Path;

        protected override string info => $"Save {SaveDirectionToWaypointAs} towards {Waypoint} in {Path}";

        protected override void OnExecute() {
            if (Path.value == null) {
                EndAction(false);
                return;
            }

            GetDirectionToCurrentWaypoint();

            EndAction(true);
        }

        private static readonly string _reachEndEventName = "OnReachEndOfPath";
        private void GetDirectionToCurrentWaypoint() {
            // Loops until GetToNextWaypoint reports a stop, so several waypoints the agent has
            // already reached are skipped in one run.
            bool reachingEnd = false;
            while (!GetToNextWaypoint(out reachingEnd)) ;

            // Casting to Vector2 drops z, so the stored direction lies in the plane with z of 0.
            // Example: agent at (0,0,5) and waypoint at (3,4,0) gives (0.6,0.8,0).
            SaveDirectionToWaypointAs.value = ((Vector2)(Path.value.vectorPath[Waypoint.value] - agent.position)).normalized;
            if (reachingEnd) {
                SendEvent(_reachEndEventName);
            }
        }

        /// <summary>
        /// Returns false only when the current waypoint was reached and the index moved on, which
        /// tells the caller to check again. Returns true when the waypoint is still farther than
        /// the threshold, or when it is the last one; in that case reachingEnd is set. Example with
        /// a threshold of 0.25: an agent 0.1 from waypoint 2 of 5 moves the index to 3.
        /// </summary>
        bool GetToNextWaypoint(out bool reachingEnd) {
            if (Vector2.Distance(agent.position, Path.value.vectorPath[Waypoint.value]) < NextWaypointDistance.value) {
                if (Waypoint.value + 1 < Path.value.vectorPath.Count) {
                    Waypoint.value++;
                } else {
                    reachingEnd = true;
                    return true;
                }
            } else {
                reachingEnd = false;
                return true;
            }

            reachingEnd = false;
            return false;
        }
    }
}
