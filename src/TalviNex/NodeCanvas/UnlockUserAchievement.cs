using GameplayIngredients;
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.StatsAndAchievement;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// 플랫폼 서비스 하에서 등록된 도전과제를 현재 값 기준으로 해금할 수 있습니다.<br/>
    /// 구체적인 플랫폼 구현체는 <see cref="PlatformStatsAndAchievementService"/> 확인
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/StatsAndAchievement")]
    [Description("플랫폼 도전 과제를 해금합니다")]
    public class UnlockUserAchievement : ActionTask
    {
        public BBParameter<string>  AchievementID;
        protected override string info => AchievementID.isNoneOrNull ? "플랫폼 도전 과제를 해금" : $"플랫폼 도전 과제 " + AchievementID.value + "를 해금하도록 요청";
        
        protected override void OnExecute()
        {
            if (!Manager.TryGet<StatsAndAchievementManager>(out var platform))
            {
                EndAction(false);
                return;
            }
            // Unlike the stat tasks, nothing is read back first. The task succeeds whenever a
            // manager exists, whatever the id.
            platform.UnlockAchievement(AchievementID.value);
            EndAction(true);
        }
    }
}
