using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A named spot in a level that NPC behaviours look for, optionally tagged with what it is for (Usage).
    /// Enabled points keep themselves in a list so that they can be found by level.
    /// </summary>
    public class Point : MonoBehaviour
    {
        private static readonly List<Point> _activePoints = new List<Point>();

        [SerializeField] private string _usage;

        public string Usage => _usage ?? string.Empty;

        public string Name => name;

        public Vector3 Position => transform.position;

        private void OnEnable()
        {
            _activePoints.Add(this);
        }

        private void OnDisable()
        {
            _activePoints.Remove(this);
        }

        /// <summary>
        /// The enabled points in any scene of the game level the scene belongs to.
        /// </summary>
        public static List<Point> FindPointsInRelatedScenes(string sceneName)
        {
            string mainSceneName = GameLevel.GetMainSceneName(sceneName);
            var result = new List<Point>();
            foreach (var point in _activePoints)
            {
                if (point != null && GameLevel.GetMainSceneName(point.gameObject.scene.name) == mainSceneName)
                    result.Add(point);
            }

            return result;
        }

        /// <summary>
        /// The point of the game level nearest to the position; with a usage, only points of that usage count.
        /// Null when there is none.
        /// </summary>
        public static Point FindNearestPointInRelatedScenes(string sceneName, Vector3 position, string usage = null)
        {
            Point nearest = null;
            float nearestSqrDistance = float.MaxValue;
            foreach (var point in FindPointsInRelatedScenes(sceneName))
            {
                if (!string.IsNullOrEmpty(usage) && point.Usage != usage)
                    continue;

                float sqrDistance = (point.Position - position).sqrMagnitude;
                if (sqrDistance < nearestSqrDistance)
                {
                    nearestSqrDistance = sqrDistance;
                    nearest = point;
                }
            }

            return nearest;
        }
    }
}
