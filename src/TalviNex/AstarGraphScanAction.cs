/*
 * Rescans chosen A* Pathfinding graphs, picking them by name from an inspector list. Execute scans
 * at once when AstarPath.active exists. Otherwise it starts a coroutine that waits two frames and
 * tries once more. Scan matches each listed name to a graph and then hands every slot to
 * AstarPath.active.Scan. Errors from matching or scanning are logged rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameplayIngredients.Actions;
using Pathfinding;

namespace TalviNex
{
    public class AstarGraphScanAction : ActionBase
    {
        [SerializeField]
        private List<string> _gameLevelToScan;

        public override void Execute(GameObject instigator = null)
        {
            if (_gameLevelToScan == null)
            {
                Debug.LogError("[Astar 스캔 액션] 에러 : Astar 그래프를 재스캔할 게임레벨 이름 리스트를 생성하십시오.", gameObject);
                return;
            }

            if (AstarPath.active != null)
            {
                Scan(AstarPath.active.graphs);
            }
            else
            {
                StartCoroutine(LateScan());
            }
        }

        private IEnumerator LateScan()
        {
            // The two yields give an AstarPath two frames to become active before the second
            // check.
            yield return null;
            yield return null;

            if (AstarPath.active != null)
            {
                Scan(AstarPath.active.graphs);
            }
            else
            {
                Debug.LogError("[Astar 스캔 액션] 에러 : Active 된 AstarPath가 없습니다.", gameObject);
            }
        }

        private void Scan(NavGraph[] graphs)
        {
            try
            {
                // This array lines up index by index with the name list. A name that matches no
                // graph leaves its slot null, and that slot is still passed to Scan below.
                NavGraph[] graphsToScan = new NavGraph[_gameLevelToScan.Count];

                for (int i = 0; i < graphsToScan.Length; i++)
                {
                    foreach (var graph in graphs)
                    {
                        if (graph == null)
                        {
                            // A null graph entry is logged and skipped, and matching goes on with
                            // the next graph in the array.
                            Debug.LogError("[AstarGraphScanAction] 그래프 내용이 잘못되었습니다! AStar 프리팹을 확인하세요.", gameObject);
                            
                            continue;
                        }
                        
                        if (graph.name == _gameLevelToScan[i])
                        {
                            graphsToScan[i] = graph;
                            // The first graph whose name matches fills the slot. Any later graph
                            // with the same name is ignored.
                            break;
                        }
                    }
                }

                // The length equals the number of listed names, so this branch only fails when the
                // list is empty.
                if (graphsToScan.Length != 0)
                {
                    foreach (var graph in graphsToScan)
                    {
                        AstarPath.active.Scan(graph);
                    }
                }
                else
                {
                    Debug.LogError("[Astar 스캔 액션] 에러 : Astar 그래프를 재스캔할 게임레벨 이름을 하나 이상 입력하십시오.", gameObject);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e, gameObject);
            }
        }
    }
}
