using System;
using Pathfinding;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Holds the nodes already visited and the selector used to pick the next detour node.
    /// </summary>
    public class WeaveAroundMover : MonoBehaviour
    {
        [SerializeField] private WeaveAroundNode[] _visitedNodes;
        [SerializeField] private WeaveAroundNodeSelector _weaveAroundNodeSelector;

        public void SetWeaveAroundNodeSelector(WeaveAroundNodeSelector selector)
        {
            _weaveAroundNodeSelector = selector;
        }

        /// <summary>
        /// Clears entries to null and keeps the array length.
        /// </summary>
        public void ResetVisitedNodes()
        {
            Array.Clear(_visitedNodes, 0, _visitedNodes.Length);
        }
    }
}
