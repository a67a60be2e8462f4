/*
 * Node action that looks up a GameObject by name in a named scene, or in the agent's own scene
 * when the scene name is unset or empty. It stores what it finds on the blackboard and succeeds
 * only if something was found. The search itself goes through the virtual FindGameObject, which a
 * subclass can replace.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using TalviNex.Utility;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("특정 씬의 게임 오브젝트를 찾습니다. 씬 이름이 비어있으면, 현재 agent의 씬에서 찾습니다.")]
    public class FindGameObjectInScene : ActionTask<Transform>
    {
        public BBParameter<string> SceneName;
        public BBParameter<string> GameObjectName;

        public BBParameter<GameObject> SaveGameObjectAs;

        /// <summary>
        /// Shared tail of the info text, appended after the scene part built in info.
        /// </summary>
        protected string _commonSentence => $"{GameObjectName.ShowMostUsefulBBParameterInfo()}이름의 오브젝트를 찾습니다. (저장: {SaveGameObjectAs.ShowMostUsefulBBParameterInfo()})";

        protected override string info
        {
            get
            {
                string sceneText = string.Empty;

                if (SceneName.isNoneOrNull)
                {
                    if (agent == null)
                    {
                        sceneText = $"현재 agent의 씬에서 ";
                    }
                    else
                    {
                        sceneText = $"현재 {agent.name}의 씬 {agent.gameObject.scene.name}에서";
                    }
                }
                else
                {
                    sceneText = $"씬 {SceneName.ShowMostUsefulBBParameterInfo()}에서 " ;
                }

                return  sceneText + _commonSentence;
            }
        }

        protected override void OnExecute()
        {
            // Cleared first so that a failed search leaves null rather than a stale object from an
            // earlier run.
            SaveGameObjectAs.value = null;
            if (SceneName.isNoneOrNull || string.IsNullOrEmpty(SceneName.value))
            {
                EndAction(FindGameObject(GameObjectName.value, agent.gameObject.scene.name));
            }
            else
            {
                EndAction(FindGameObject(GameObjectName.value, SceneName.value));    
            }
        }

        /// <summary>
        /// Stores the result and returns whether it exists; OnExecute passes that boolean to
        /// EndAction as the action's success.
        /// </summary>
        protected virtual bool FindGameObject(string objectName, string sceneName)
        {
            var result = Utility.Utility.FindGameObjectInScene(objectName, sceneName);
            SaveGameObjectAs.value = result;
            return result != null;
        }
    }
}
