/*
 * Asks the global scene container for the chain of scenes from the agent's main scene to the
 * target scene. The chain is stored twice, as scene records and as their names, in matching order.
 * A null or empty result fails the action and leaves both outputs as they were.
 */
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
    [Description("현재 있는 씬으로 부터 목표한 씬까지 가기 위한 씬 경로를 반환합니다.")]
    public class GetPathToScene : ActionTask<Transform> {
        public BBParameter<string> TargetSceneName;
        public BBParameter<List<SceneInfo>> SavePathAsSceneInfo;
        public BBParameter<List<string>> SavePathAsSceneName;

        protected override string info => $"Find path to {TargetSceneName}";

        protected override void OnExecute() {
            Stack<SceneInfo> sceneStack = GlobalSceneInfoContainer.GetScenePath(GameLevel.GetMainSceneName(agent.gameObject.scene.name), TargetSceneName.value);
            if (sceneStack == null || sceneStack.Count <= 0) {
                EndAction(false);
                return;
            }

            // Enumerating a Stack yields items from top to bottom, so the list keeps pop order,
            // and the name list below follows that same order.
            SavePathAsSceneInfo.value = sceneStack.ToList();
            SavePathAsSceneName.value = new List<string>();
            foreach (SceneInfo sceneInfo in SavePathAsSceneInfo.value) {
                SavePathAsSceneName.value.Add(sceneInfo.Name);
            }

            EndAction(true);
        }
    }
}
