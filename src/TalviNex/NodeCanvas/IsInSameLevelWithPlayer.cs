/*
 * Condition task that compares the main scene name derived from the agent's scene with the one
 * derived from the player character's scene.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex")]
    [Description("Agent가 존재하는 게임 레벨이 플레이어와 일치하는지 비교합니다.")]
    public class IsInSameLevelWithPlayer : ConditionTask<Transform>
    {
        protected override string info => $"{agent}의 게임 레벨이 플레이어의 것과 같은가?";

        protected override bool OnCheck()
        {
            // PlayerCharacterFinder supplies the player GameObject, and its scene name is reduced
            // with GameLevel.GetMainSceneName before comparison.
            var targetSceneName = GameLevel.GetMainSceneName(PlayerCharacterFinder.GameObject.scene.name);
            var agentSceneName = GameLevel.GetMainSceneName(agent.gameObject.scene.name);
            
            // Ordinal, case-sensitive comparison of the two mapped names.
            return string.Equals(targetSceneName, agentSceneName);
        }
    }
}
