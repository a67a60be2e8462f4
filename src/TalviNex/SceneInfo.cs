using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// What an off-screen NPC needs to know of one game level (its main scene): the gates to other levels and the
    /// named points of the level, baked into the GlobalSceneInfoContainer asset.
    /// </summary>
    [Serializable]
    public class SceneInfo
    {
        [Serializable]
        public class PointInfo
        {
            public string Name;
            public string Usage;
            public Vector3 Position;
        }

        public string Name;
        public List<GateInfo> Gates = new List<GateInfo>();
        public List<PointInfo> Points = new List<PointInfo>();

        /// <summary>
        /// The gate of this level leading to the given level that is nearest to the position; null if none leads
        /// there.
        /// </summary>
        public GateInfo FindClosestGateToScene(Vector3 position, string sceneName)
        {
            string targetName = GameLevel.GetMainSceneName(sceneName);
            GateInfo closest = null;
            float closestSqrDistance = float.MaxValue;
            foreach (var gate in Gates)
            {
                if (gate == null || GameLevel.GetMainSceneName(gate.ConnectedSceneName) != targetName)
                    continue;

                float sqrDistance = (gate.Position - position).sqrMagnitude;
                if (sqrDistance < closestSqrDistance)
                {
                    closestSqrDistance = sqrDistance;
                    closest = gate;
                }
            }

            return closest;
        }
    }
}
