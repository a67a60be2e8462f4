/*
 * Looks up a named GameObject across the scenes related to a given scene by overriding the search
 * step of FindGameObjectInScene, and it reuses that class's SceneName, SaveGameObjectAs and
 * _commonSentence. The info text changes only the scene part of the sentence, while FindGameObject
 * walks the related scene list in turn.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using TalviNex.Utility;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("관련된 모든 씬들에서 게임 오브젝트를 찾습니다. 씬 이름이 비어있으면, 현재 agent의 씬에서 찾습니다.")]
    public class FindGameObjectInRelatedScenes : FindGameObjectInScene
    {
        protected override string info
        {
            get
            {
                string sceneText = string.Empty;

                // An unbound SceneName is described as the agent's own scene, and with no agent
                // only a generic phrase is shown.
                if (SceneName.isNoneOrNull)
                {
                    if (agent == null)
                    {
                        sceneText = $"현재 agent와 관련된 씬들에서 ";
                    }
                    else
                    {
                        sceneText = $"현재 {agent.name}의 씬 {agent.gameObject.scene.name}과(와) 관련된 씬들에서 " ;
                    }
                }
                else
                {
                    sceneText = $"씬 {SceneName.ShowMostUsefulBBParameterInfo()}과(와) 관련된 씬들에서 " ;
                }

                return  sceneText + _commonSentence;
            }
        }

        /// <summary>
        /// Related scenes are tried in order and the first match wins. SaveGameObjectAs is
        /// overwritten on every attempt, so it ends as null when no scene matches.
        /// </summary>
        protected override bool FindGameObject(string objectName, string sceneName)
        {
            // If this list is empty the loop never runs, so SaveGameObjectAs keeps its previous
            // value and false is returned.
            var relatedScenes = Utility.Utility.FindRelatedScenes(sceneName, false, "#");
            foreach (string relatedScene in relatedScenes)
            {
                GameObject result = Utility.Utility.FindGameObjectInScene(objectName, relatedScene);
                SaveGameObjectAs.value = result;
                if (result != null)
                {
                    return true;
                }
                
            }

            return false;
        }
    }
}
