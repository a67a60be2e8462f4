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
        /// Asks the selector for a node along the path and records the one selected in the first
        /// free visited slot; when every slot is taken, the oldest gives way.
        /// </summary>
        public bool TrySelectNodeWithPath(Path path, out WeaveAroundNode selectedNode)
        {
            selectedNode = null;
            if (_weaveAroundNodeSelector == null || !_weaveAroundNodeSelector.TrySelectNode(_visitedNodes, transform.position, path, out selectedNode))
            {
                return false;
            }

            int free = Array.IndexOf(_visitedNodes, null);
            if (free < 0 && _visitedNodes.Length > 0)
            {
                Array.Copy(_visitedNodes, 1, _visitedNodes, 0, _visitedNodes.Length - 1);
                free = _visitedNodes.Length - 1;
            }
            if (free >= 0)
            {
                _visitedNodes[free] = selectedNode;
            }
            return true;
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
