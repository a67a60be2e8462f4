/*
 * Condition task that asks the registered stats-and-achievement manager whether a platform
 * achievement with the given ID is unlocked. It fails when no such manager is registered.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using TalviNex.StatsAndAchievement;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/StatsAndAchievement")]
    [Description("플랫폼 도전 과제 해금 여부를 검사합니다.")]
    public class CheckUserAchievementAchieved : ConditionTask
    {
        public BBParameter<string>  AchievementID;

        protected override string info
        {
            get
            {
                if (AchievementID.isNoneOrNull)
                    return "플랫폼 도전 과제 해금 여부를 검사";
                else
                    return "플랫폼 도전 과제 " + AchievementID.value + "이 해금되었는지 검사";
            }
        }
        
        protected override bool OnCheck()
        {
            // Manager.TryGet finds the registered manager instance. Without one the check fails
            // instead of throwing.
            if (!GameplayIngredients.Manager.TryGet(out StatsAndAchievementManager statsAndAchievementManager))
                return false;
            
            // The explicit comparison with true means only a true result passes.
            return statsAndAchievementManager.IsAchieved(AchievementID.value) == true;
        }
    }
}
