using GameplayIngredients;
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.StatsAndAchievement;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// 플랫폼 서비스 하에서 사용 가능한 실수형 통계 데이터를 현재 값 기준으로 갱신할 수 있습니다.<br/>
    /// 구체적인 플랫폼 구현체는 <see cref="PlatformStatsAndAchievementService"/> 확인
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/StatsAndAchievement"), Description("플랫폼 실수형 통계 데이터를 갱신합니다.")]
    public class AdjustUserFloatStat : ActionTask
    {
        public BBParameter<string>  StatID;
        public BBParameter<float>   AdjustValue;
        protected override string info => StatID.isNoneOrNull || AdjustValue.isNoneOrNull ? "플랫폼 실수형 통계 데이터를 갱신" : $"실수형 통계 데이터 {StatID.value}의 값에 {AdjustValue.value} 만큼 더하도록 요청";
        protected override void OnExecute()
        {
            // Fails when no StatsAndAchievementManager is registered, so graphs can branch on its
            // absence.
            if (!Manager.TryGet<StatsAndAchievementManager>(out var platform))
            {
                EndAction(false);
                return;
            }
            // A null read means the id is unknown for this user. The task then fails and sends no
            // adjustment.
            if (platform.GetFloatStat(StatID.value) is null)
            {
                EndAction(false); // 유저가 존재하고 존재하지만 변수가 일치하지 않을 수 있어 
                return;
            }
            platform.AdjustFloatStat(StatID.value, AdjustValue.value);
            EndAction(true);
        }
    }
}
