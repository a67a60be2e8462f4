/*
 * Stores in SaveAs a GameObject picked from the scenes related to the agent's scene, either the
 * nearest one or a random one. OnExecute runs one of two local searches. With a non-empty
 * PointUsage it searches Point components and returns the chosen point's GameObject. Otherwise it
 * matches GameObjects by FindAsGameObjectName. Both searches start from
 * agent.gameObject.scene.name and use agent.position for the nearest choice, and the action
 * finishes inside OnExecute, so each run does a single search.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.SceneManagement;
using TalviNex.Utility;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("agent와 관련된 씬에서 정해진 조건에 맞는 GameObject를 찾고, 조건에 맞는 것을 선택합니다." +
                 "PointUsage 값이 비어 있을 때 GameObjectName으로 찾습니다.\n" +
                 "주의: 지속적으로 자주 사용하지 마세요.")]
    public class FindAndSelectGameObjectInRelatedScenes : ActionTask<Transform>
    {
        /// <summary>
        /// Chooses how one result is picked from the candidates, and both search paths handle these
        /// two values.
        /// </summary>
        public enum SelectionType
        {
            Nearest,
            Random
        }
        
        public BBParameter<SelectionType> Select;
        /// <summary>
        /// When this resolves to a non-empty string, it selects the Point search and
        /// FindAsGameObjectName is ignored.
        /// </summary>
        public BBParameter<string> FindAsPointUsage;
        public BBParameter<string> FindAsGameObjectName;

        [BlackboardOnly] public BBParameter<GameObject> SaveAs;

        /// <summary>
        /// An unbound parameter or an empty PointUsage switches the search to GameObject names.
        /// </summary>
        private bool _useGameObjectName => FindAsPointUsage.isNoneOrNull || string.IsNullOrEmpty(FindAsPointUsage.value);
        

        /// <summary>
        /// Builds the editor summary text. It reads agent only behind a null check, so it can be
        /// built before an agent is assigned.
        /// </summary>
        protected override string info
        {
            get
            {
                var selectText = Select.value == SelectionType.Nearest ? "가장 가까운" : "랜덤";
                var hintText = !_useGameObjectName
                    ? $"(검색 PointUsage = '{FindAsPointUsage.ShowMostUsefulBBParameterInfo()}')"
                    : $"(검색 GameObjectName = '{FindAsGameObjectName.ShowMostUsefulBBParameterInfo()}')";
                
                return $"{(agent != null ? agent.name : "NULL")}의 게임 레벨에서 {selectText} Point를 찾아 '{SaveAs.ShowMostUsefulBBParameterInfo()}'에 저장합니다.\n{hintText}";
            }
        }

        protected override void OnExecute()
        {
            GameObject FindAndSelectPointUsage()
            {
                Point result = null;

                // A null usage makes the nearest-point search ignore Usage.
                string pointUsage = (!FindAsPointUsage.isNoneOrNull || FindAsPointUsage.isDefined) ? FindAsPointUsage.value : null;

                switch (Select.value)
                {
                    case SelectionType.Nearest:
                        // In this case the usage filter is applied inside this call, whereas the
                        // Random case below filters the full list itself.
                        result = Point.FindNearestPointInRelatedScenes(agent.gameObject.scene.name, agent.position, pointUsage);
                        break;
                    case SelectionType.Random:
                        List<Point> searchResult = Point.FindPointsInRelatedScenes(agent.gameObject.scene.name);
                        // Points are kept only when they match the usage. If the usage is empty,
                        // every point is kept.
                        searchResult.RemoveAll(x => !string.IsNullOrEmpty(pointUsage) && !x.Usage.Equals(pointUsage));
                        // An empty list yields null instead of calling RandomElement on it.
                        result = searchResult.Count > 0 ? searchResult.RandomElement() : null;
                        break;
                }

                return result != null ? result.gameObject : null;
            }
            
            GameObject FindAndSelectGameObjectName()
            {
                Scene currentScene = agent.gameObject.scene;
                // The candidates are all GameObjects the utility returns for FindAsGameObjectName
                // across the agent's related scenes.
                List<GameObject> gameObjects = Utility.Utility.FindGameObjectsWithNameInRelatedScenes(currentScene.name, FindAsGameObjectName.value);
                switch (Select.value)
                {
                    case SelectionType.Nearest:
                        // Distance is measured from each candidate's transform position to the
                        // agent's position.
                        return Utility.Utility.GetNearestElement(gameObjects, agent.position, x => x.transform.position);
                    case SelectionType.Random:
                        return  gameObjects.Count > 0 ? gameObjects.RandomElement() : null;
                    // Any other selection value yields null, which is then saved.
                    default: return null;
                }
            }

            // result
            SaveAs.value = !_useGameObjectName ? FindAndSelectPointUsage() : FindAndSelectGameObjectName();
            
            // The action succeeds even when nothing was found, and SaveAs is then null.
            EndAction(true);
        }
    }
}
