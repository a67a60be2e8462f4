/*
 * Chooses one node for a mover to weave through. It narrows the child WeaveAroundNode set to nodes
 * not yet visited, then to those inside a distance band around the mover, then to those inside a
 * cone facing the next point of the mover's path. Among the survivors it picks by a falling
 * chance, ordered from nearest to farthest. Each filter returns false when nothing is left, which
 * ends the selection with no node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Pathfinding;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TalviNex
{
    public class WeaveAroundNodeSelector : MonoBehaviour
    {
        [SerializeField] private WeaveAroundNode[] _weaveAroundNodes;
        [SerializeField] private float _maxDistance;
        [SerializeField] private float _minDistance;
        [SerializeField] private float _maxAngle;
        [SerializeField, Range(0, 100)] [Label("가장 가까운 노드 선택 확률")] private float _startProbability;
        [SerializeField, Range(0, 100), InfoBox("가장 가까운 노드에서부터 점점 멀어질 때마다 확률이 줄어듭니다. \n 두번째로 가까운 노드 선택 확률 = 가장 가까운 노드 선택 확률 - 감소 확률"), Label("감소할 확률")] private float _reducedProbability;
        
        /// <summary>
        /// Also bound to an inspector button, so the node list can be refreshed by hand as well as
        /// on every enable; inactive children are included.
        /// </summary>
        [Button("모든 Weave Around Node 가져오기", EButtonEnableMode.Always)]
        private void OnEnable()
        {
            _weaveAroundNodes = GetComponentsInChildren<WeaveAroundNode>(true);
        }

        public bool TrySelectNode(WeaveAroundNode[] visitedNodes, Vector3 moverPosition, Path pathToGoal, out WeaveAroundNode selectedNode)
        {
            selectedNode = null;
            if (_weaveAroundNodes.Length == 0)
            {
                return false;
            }

            if (!TrySelectUnvisitedNode(_weaveAroundNodes, visitedNodes, out var selectedNodes))
            {
                return false;
            };

            if (!TrySelectNodesWithDistance(selectedNodes, moverPosition, out selectedNodes))
            {
                return false;
            }

            // Uses the second path point as the heading, so the path must have at least two
            // points.
            var startPos = (Vector3)pathToGoal.path[1].position;
            var dir = startPos - moverPosition;
            if (!TrySelectNodesWithAngle(selectedNodes, moverPosition, dir.normalized, out selectedNodes))
            {
                return false;
            }

            if (selectedNodes == null || !selectedNodes.Any())
            {
                return false;
            }

            if (selectedNodes.Count() == 1)
            {
                selectedNode = selectedNodes.First();
                return true;
            }

            selectedNodes = selectedNodes.OrderBy(x => Vector3.Distance(x.Position, moverPosition));
            var remainProbability = _startProbability;
            // Example with start 60 and reduction 20: the nearest node is taken when
            // Random.Range(0, 100) returns below 60, the second below 40, the third below 20, and
            // later ones never; if all are passed over, the nearest is used.
            foreach (var node in selectedNodes)
            {
                if (Random.Range(0, 100) < remainProbability)
                {
                    selectedNode = node;
                    return true;
                }
                remainProbability -= _reducedProbability;
            }

            selectedNode = selectedNodes.First();
            return true;
        }

        private bool TrySelectUnvisitedNode(IEnumerable<WeaveAroundNode> nodes, IEnumerable<WeaveAroundNode> visitedNodes, out IEnumerable<WeaveAroundNode> selectedNodes)
        {
            // The filters are lazy, so each Any, Count and OrderBy re-runs the whole chain against
            // current node positions.
            selectedNodes = nodes.Where(x => !visitedNodes.Contains(x));
            return selectedNodes.Any();
        }

        private bool TrySelectNodesWithDistance(IEnumerable<WeaveAroundNode> nodes, Vector3 moverPosition, out IEnumerable<WeaveAroundNode> selectNodes)
        {
            selectNodes = nodes.Where(x => Vector3.Distance(moverPosition, x.Position) < _maxDistance
                                           && Vector3.Distance(moverPosition, x.Position) > _minDistance);
            return selectNodes.Any();
        }

        private bool TrySelectNodesWithAngle(IEnumerable<WeaveAroundNode> nodes, Vector3 moverPosition, Vector3 direction, out IEnumerable<WeaveAroundNode> selectNodes)
        {
            selectNodes = nodes.Where(x =>
            {
                var v = (x.Position - moverPosition).normalized;
                // Converts the angle between the heading and the direction to the node into
                // degrees and keeps nodes within half of _maxAngle on either side; with 90, a node
                // up to 45 degrees off is kept.
                var angle = Math.Acos(Vector3.Dot(direction, v)) * 180 / Math.PI;
                return angle <= _maxAngle / 2;
            });
            return selectNodes.Any();
        }
    }
}
