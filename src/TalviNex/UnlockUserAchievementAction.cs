/*
 * Unlocks the achievement named by the serialized ID through StatsAndAchievementManager whenever
 * executed, ignoring the instigator.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;
using TalviNex.StatsAndAchievement;
using NaughtyAttributes;

namespace TalviNex
{
    public class UnlockUserAchievementAction : ActionBase
    {
        [Label("도전 과제 데이터 ID")]
        [SerializeField] private string _achievementID;

        public override void Execute(GameObject instigator = null)
        {
            // When no StatsAndAchievementManager is available from Manager, the action returns and
            // does nothing.
            if (!Manager.TryGet<StatsAndAchievementManager>(out var achievementManager))
                return;

            achievementManager.UnlockAchievement(_achievementID);
        }
    }
}
