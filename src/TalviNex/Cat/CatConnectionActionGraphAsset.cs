/*
 * Stores designer-drawn links between stationary cat actions and finds the shortest chain of
 * actions from one action to another. The editor stores links one way; on first access they are
 * expanded into a cached two-way graph. GetPath runs a breadth-first search over that graph,
 * recording predecessors in a shared dictionary, then walks them back from the target. Walk and
 * Run are removed from the stored links in the editor and are treated as Up when a path is asked
 * for.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.Cat;
using UnityEngine;

namespace TalviNex.Cat
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "TalviNex/고양이/고양이 연결 동작 표")]
    public class CatConnectionActionGraphAsset : ScriptableObject
    {
        /// <summary>
        /// Links drawn from A to B do not also need B to A; GenerateUndirectedGraph adds the
        /// reverse direction.
        /// </summary>
        [SerializeField]
        [InfoBox("연결 동작의 경우 양방향으로 연결하지 않아도 됩니다.\n" +
                 "내부적으로 양방향 연결이 되게 동작하고 있습니다.")]
        [InfoBox("이동(Walk와 Run)에 대한 값은 설정할 수 없습니다.", EInfoBoxType.Warning)]
        private CatConnectionActionSerializableDictionary _connectionActionGraph = new();

        /// <summary>
        /// Built on first read and then reused, so changes to _connectionActionGraph after that
        /// point are not seen by this property.
        /// </summary>
        public CatConnectionActionSerializableDictionary ConnectionActionGraph => 
            _cachedConnectionActionGraph ?? (_cachedConnectionActionGraph = GenerateUndirectedGraph());

        /// <summary>
        /// Removes Walk and Run both as source actions and from every neighbour list.
        /// </summary>
        private void OnValidate()
        {
            _connectionActionGraph.Remove(CatActionDataAsset.CatAction.Run);
            _connectionActionGraph.Remove(CatActionDataAsset.CatAction.Walk);
            
            foreach (KeyValuePair<CatActionDataAsset.CatAction, CatActionGroup> pair in _connectionActionGraph)
            {
                pair.Deconstruct(out _, out CatActionGroup group);

                group.Actions.Remove(CatActionDataAsset.CatAction.Run);
                group.Actions.Remove(CatActionDataAsset.CatAction.Walk);
            }
        }
        
        /// <summary>
        /// Not serialized, so a loaded asset starts without a cache and rebuilds it on first use.
        /// </summary>
        [System.NonSerialized] private CatConnectionActionSerializableDictionary _cachedConnectionActionGraph;
        /// <summary>
        /// Maps each action reached by the search to the action it was reached from. It is shared
        /// by all calls and cleared at the start of each GetPath.
        /// </summary>
        private Dictionary<CatActionDataAsset.CatAction, CatActionDataAsset.CatAction> _prevNodeDictionary = new();

        /// <summary>
        /// Returns the path from start to end with both ends included, or an empty list when end
        /// cannot be reached. Because start is marked visited before the search, asking for a path
        /// from an action to itself also returns an empty list.
        /// </summary>
        public List<CatActionDataAsset.CatAction> GetPath(CatActionDataAsset.CatAction startAction, CatActionDataAsset.CatAction endAction)
        {
            //이동(Walk와 Run의 경우 Up으로 변환시킨다.
            CatActionDataAsset.CatAction ConvertMoveToUp(CatActionDataAsset.CatAction catAction)
            {
                // Move actions have no links in the graph, so a path to or from a move starts or
                // ends at Up.
                if (catAction == CatActionDataAsset.CatAction.Walk || catAction == CatActionDataAsset.CatAction.Run)
                {
                    catAction = CatActionDataAsset.CatAction.Up;
                }

                return catAction;
            }
            
            //너비 우선 탐색 - 길찾기 알고리즘
            bool TryBreadthFirstSearch()
            {
                Queue<CatActionDataAsset.CatAction> queue = new Queue<CatActionDataAsset.CatAction>();
                queue.Enqueue(startAction);

                // Marking start visited at the beginning leaves it without a predecessor, which is
                // what stops the traceback.
                HashSet<CatActionDataAsset.CatAction> visited = new HashSet<CatActionDataAsset.CatAction>() { startAction };
                while (queue.Count > 0)
                {
                    CatActionDataAsset.CatAction action = queue.Dequeue();
                    if (ConnectionActionGraph.TryGetValue(action, out CatActionGroup actionGroup))
                    {
                        foreach (CatActionDataAsset.CatAction childAction in actionGroup.Actions)
                        {
                            // Only an action's first visit records a predecessor. Breadth-first
                            // order makes that first visit lie on a shortest path, and it keeps
                            // Add from meeting a duplicate key.
                            if (visited.Add(childAction))
                            {
                                _prevNodeDictionary.Add(childAction, action);
                                // Stops as soon as end is discovered, before it is queued.
                                if (childAction == endAction)
                                    return true;
                                queue.Enqueue(childAction);
                            }
                        }
                    }
                }

                return false;
            }

            //추적 경로
            List<CatActionDataAsset.CatAction> TracebackPath()
            {
                // Starts at end and follows predecessors back to start. For example, with links
                // Up–Lie and Lie–Sleep, Run to Sleep becomes Up to Sleep and gives Sleep, Lie, Up,
                // which is reversed to Up, Lie, Sleep.
                List<CatActionDataAsset.CatAction> path = new List<CatActionDataAsset.CatAction>() { endAction };
                CatActionDataAsset.CatAction currentEndAction = endAction;

                while (_prevNodeDictionary.TryGetValue(currentEndAction, out currentEndAction))
                {
                    path.Add(currentEndAction);
                }
                
                path.Reverse();
                return path;
            }

            startAction = ConvertMoveToUp(startAction);
            endAction = ConvertMoveToUp(endAction);
            
            // Clears predecessors from an earlier call so they cannot join this path or break Add.
            _prevNodeDictionary.Clear();
            
            if (!TryBreadthFirstSearch())
                return new List<CatActionDataAsset.CatAction>();

            return TracebackPath();
        }

        /// <summary>
        /// Copies every stored link in both directions, skipping self-links and repeated links.
        /// </summary>
        private CatConnectionActionSerializableDictionary GenerateUndirectedGraph()
        {
            CatConnectionActionSerializableDictionary undirectedGraph = new CatConnectionActionSerializableDictionary();

            void AddAction(CatActionDataAsset.CatAction action,
                CatActionDataAsset.CatAction childAction)
            {
                if(action.Equals(childAction))
                    return;
                
                // A key that is missing, or that maps to a null group, gets a new empty group.
                if (!undirectedGraph.TryGetValue(action, out CatActionGroup catActionGroup) ||
                    catActionGroup == null)
                {
                    catActionGroup = new CatActionGroup();
                    undirectedGraph[action] = catActionGroup;
                }

                if (catActionGroup.Actions.Contains(childAction))
                    return;
                
                catActionGroup.Actions.Add(childAction);
            }

            foreach (KeyValuePair<CatActionDataAsset.CatAction, CatActionGroup> pair in _connectionActionGraph)
            {
                pair.Deconstruct(out CatActionDataAsset.CatAction action, out CatActionGroup actionGroup);

                foreach (CatActionDataAsset.CatAction childAction in actionGroup.Actions)
                {
                    //양방향 넣기
                    AddAction(action, childAction);
                    // The reverse direction is what lets a link drawn one way be walked both ways.
                    AddAction(childAction, action);
                }
            }
            
            return undirectedGraph;
        }
    }
}
