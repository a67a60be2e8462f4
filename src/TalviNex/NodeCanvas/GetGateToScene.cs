/*
 * Looks up the scene data for the main scene that holds the agent and picks the gate nearest the
 * agent that leads to the named target scene. The gate record and its position both go to the
 * blackboard, and the action always ends in success. The node label lists only the outputs that
 * are bound.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
    [Description("현재 있는 씬으로부터 지정된 씬으로 가기 위한 Gate를 반환합니다.")]
    public class GetGateToScene : ActionTask<Transform> {
        public BBParameter<string> TargetSceneName;
        public BBParameter<GateInfo> SaveGateAs;
        public BBParameter<Vector3> SaveGatePositionAs;

        protected override string info {
            get {
                string infoText = $"<b>{TargetSceneName}과 연결된 게이트</b>를 검색합니다.";
                // Adds a save line only for an output bound to a variable, which keeps the label
                // short.
                if (!SaveGateAs.isNoneOrNull && SaveGateAs.isDefined) {
                    infoText += $"\n<size=8>Save gate as {SaveGateAs}.</size>";
                }

                if (!SaveGatePositionAs.isNoneOrNull && SaveGatePositionAs.isDefined) {
                    infoText += $"\n<size=8>Save gate position as {SaveGatePositionAs}.</size>";
                }

                return infoText;
            }
        }

        protected override void OnExecute() {
            // The agent's scene name is mapped to its main scene first, so the lookup uses that
            // scene's gate data.
            SceneInfo sceneInfo = GlobalSceneInfoContainer.GetSceneInfo(GameLevel.GetMainSceneName(agent.gameObject.scene.name));
            SaveGateAs.value = sceneInfo.FindClosestGateToScene(agent.position, TargetSceneName.value);
            SaveGatePositionAs.value = SaveGateAs.value.Position;

            EndAction(true);
        }
    }
}
