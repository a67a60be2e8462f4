/*
 * Condition task that compares the main scene name derived from the agent's scene with the one
 * derived from the Target's scene.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex")]
    [Description("Agent가 존재하는 게임 레벨이 Target과 일치하는지 비교합니다.")]
    public class IsInSameLevel : ConditionTask<Transform>
    {
        public BBParameter<Transform> Target;

        protected override string info => $"{agent}의 게임 레벨이 {(Target.isNoneOrNull && !Target.isDefined ? "NULL" : Target.name)}의 것과 같은가?";

        protected override bool OnCheck()
        {
            // Both raw scene names go through GameLevel.GetMainSceneName, so objects in different
            // scenes that map to the same main scene still match.
            var targetSceneName = GameLevel.GetMainSceneName(Target.value.gameObject.scene.name);
            var agentSceneName = GameLevel.GetMainSceneName(agent.gameObject.scene.name);
            
            // Ordinal, case-sensitive string comparison.
            return string.Equals(targetSceneName, agentSceneName);
        }
    }
}
