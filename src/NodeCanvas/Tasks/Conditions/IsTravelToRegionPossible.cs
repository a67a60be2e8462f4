/*
 * Checks whether the agent can travel to TargetRegion. The result is false when the agent already
 * counts as being in that region; otherwise it is true only when a scene path from the agent's
 * main scene to the region exists and has at least one entry.
 */
using NodeCanvas.Framework;

using ParadoxNotion.Design;

using TalviNex;
using TalviNex.NodeCanvas;

using UnityEngine;

using UnityEngine.Events;

namespace NodeCanvas.Tasks.Conditions

{
    [Category("✫ TalviNex/Pathfinding")]

    [Description("현재 Agent가 입력 받은 Region으로 여행이 가능한지 검사합니다.")]
    public class IsTravelToRegionPossible : ConditionTask
    {
        public BBParameter<string> TargetRegion;
        protected override string info
        {
            get
            {
                return (agent == null ? "NULL" : agent.name) + "의 리전에서 " + TargetRegion.ShowMostUsefulBBParameterInfo() + "으로 여행이 가능한가?";
            }
        }

        protected override bool OnCheck()

        {
            string agentScene = agent.gameObject.scene.name;
            // Converts the agent's scene name to its main scene name before the path lookup.
            agentScene = GameLevel.GetMainSceneName(agentScene);

            //  도착하고자 하는 리전이 에이전트가 있는 리전이라면 실행되지 않도록 함.
            if (IsSameRegion.IsItSameRegion(agent.gameObject, TargetRegion.value))
            {
                return false;
            }

            var stack = GlobalSceneInfoContainer.GetScenePath(agentScene, TargetRegion.value);

            return stack != null && stack.Count > 0;
        }
    }
}
