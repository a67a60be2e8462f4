/*
 * Finds the gate of the agent's main scene that is closest to the agent and leads to the given
 * region. It stores the gate's position and an exit name built from the gate name, then ends in
 * success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
    [Description("현재 있는 씬으로부터 지정된 씬으로 가기 위한 Gate를 반환합니다.")]
    public class GetPositionConnectedToRegion : ActionTask<Transform> {
        public BBParameter<string> TargetRegion;
        public BBParameter<string> SaveExitNameAs;
        public BBParameter<Vector3> SavePositionAs;

        protected override void OnExecute() {
            SceneInfo sceneInfo = GlobalSceneInfoContainer.GetSceneInfo(GameLevel.GetMainSceneName(agent.gameObject.scene.name));
            GateInfo gateInfo = sceneInfo.FindClosestGateToScene(agent.position, TargetRegion.value);
            SavePositionAs.value = gateInfo.Position;
            // A gate named X yields the exit name X_Exit.
            SaveExitNameAs.value = gateInfo.Name+"_Exit";
            EndAction(true);
        }

    }
}
