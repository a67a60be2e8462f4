using GameplayIngredients;
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.StatsAndAchievement;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// 플랫폼 서비스 하에서 사용 가능한 실수형 통계 데이터를 현재 값 기준으로 가져올 수 있습니다.<br/>
    /// 구체적인 플랫폼 구현체는 <see cref="PlatformStatsAndAchievementService"/> 확인
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/StatsAndAchievement"), Description("플랫폼 실수형 통계 데이터를 반환합니다.")]
    public class GetUserFloatStat : ActionTask
    {
        public BBParameter<string>  StatID;
        public BBParameter<float>   Result;
        protected override string info => StatID.isNoneOrNull || Result.isNoneOrNull ? "플랫폼 실수형 통계 데이터를 반환" : $"실수형 통계 데이터 " + StatID.value + "의 값을 Result 블랙보드 변수로 반환";
        protected override void OnExecute()
        {
            // Fails when no StatsAndAchievementManager is registered, and Result is left
            // untouched.
            if (!Manager.TryGet<StatsAndAchievementManager>(out var platform))
            {
                EndAction(false);
                return;
            }
            // One read serves both the check and the result. On a null read, Result keeps its
            // previous value and the task fails.
            if (platform.GetFloatStat(StatID.value) is not {} value)
            {
                EndAction(false); // 유저가 존재하고 존재하지만 변수가 일치하지 않을 수 있어 
                return;
            }
            Result.value = value;
            EndAction(true);
        }
    }
}
