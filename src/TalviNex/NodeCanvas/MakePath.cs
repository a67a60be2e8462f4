/*
 * Base for path-building actions that start a search on a Seeker and pass OnPathComplete as the
 * callback. The action ends only when that callback runs, not in OnExecute.
 */
using System.Linq;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Pathfinding;

namespace TalviNex.NodeCanvas {
	public abstract class MakePath : ActionTask<Seeker> {
		/// <summary>
		/// On success it stores the path, stores its last point as the goal, and sends
		/// OnPathSearchCompleted before ending in success. On error it clears the saved path,
		/// leaves the goal unchanged, sends OnPathSearchFailed, ends in failure, and logs the
		/// library's error log with the agent as context.
		/// </summary>
		protected virtual void OnPathComplete(Path p) {

			if (!p.error) {
                SavePathAs.value = p;
                SaveGoalPositionAs.value = p.vectorPath.Last();
				SendEvent(_pathSearchCompletedEventName);
				EndAction(true);
			} else {
                SavePathAs.value = null;
				SendEvent(_pathSearchFailedEventName);
				EndAction(false);
				Debug.LogError($"[{GetType().Name}] '{agent.name}'(이)가 다음으로 향할 경로를 찾지 못했습니다. (클릭하여 자세히 보기)\n" + p.errorLog, agent.gameObject);
			}

		}

		/// <summary>
		/// Marks the start with a green and red cross and the end with a cyan and magenta cross,
		/// each shown for five seconds.
		/// </summary>
		protected void LogDebugInfo(Vector3 from, Vector3 to) {
			Debug.DrawRay(from, Vector3.up, Color.green, 5f);
			Debug.DrawRay(from, Vector3.right, Color.red, 5f);

			Debug.DrawRay(to, Vector3.up, Color.cyan, 5f);
			Debug.DrawRay(to, Vector3.right, Color.magenta, 5f);
		}

        public BBParameter<Vector3> SaveGoalPositionAs;
        public BBParameter<Path> SavePathAs;

        private static readonly string _pathSearchFailedEventName = "OnPathSearchFailed";
        private static readonly string _pathSearchCompletedEventName = "OnPathSearchCompleted";
    }
}
