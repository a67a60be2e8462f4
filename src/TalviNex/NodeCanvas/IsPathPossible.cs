/*
 * Checks whether the A* graph connects the node nearest _from with the node nearest To. A missing
 * path logs a warning. _from is never set here, so it stays at the origin unless a subclass
 * assigns it.
 */
using NodeCanvas.Framework;
using Pathfinding;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    public abstract class IsPathPossible : ConditionTask<Transform>
    {
        protected Vector3 _from;
        public BBParameter<Vector3> To;

        protected override string info => $"<color=cyan>경로</color>가 존재하는가? ({this._from} -> {this.To})";


        protected override bool OnCheck()
        {
            // Both points snap to their nearest graph nodes, so the check compares those nodes
            // rather than the exact positions.
            GraphNode fromNode = AstarPath.active.GetNearest(this._from).node;
            GraphNode toNode = AstarPath.active.GetNearest(this.To.value).node;

            bool result = PathUtilities.IsPathPossible(fromNode, toNode);
            if (!result)
            {
                Debug.LogWarning($"{this._from}에서 {this.To.ShowMostUsefulBBParameterInfo()}로의 경로가 존재하지 않습니다. AStar 그래프를 다시 확인해보세요.");
            }

            return result;
        }
    }
}
