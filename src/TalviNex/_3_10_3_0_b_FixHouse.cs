using PixelCrushers.QuestMachine;
using TalviNex.SaveMigrations;

namespace TalviNex
{
    /// <summary>
    /// 3.10.3 업데이트 관련 처리
    /// - "마녀의 집 수리 1" 퀘스트를 완료했으나 글로벌 변수 72가 설정되지 않았으면 1로 설정
    /// </summary>
    public class _3_10_3_0_b_FixHouse : MigrationScript
    {
        public override string Version => "3.10.3.0-b";

        protected override void OnMigrate()
        {
            StartQuestDataMigration();
            bool isComplete = CheckQuestState("마녀의 집 수리 1", QuestState.Successful);
            EndQuestDataMigration();

            // Reads with a default of 0, so a missing variable is treated the same as 0.
            bool isFirstTime = GetGlobalVariable<int>(72, 0) == 0;
            
            if (isComplete && isFirstTime)
            {
                SetGlobalVariable(72, 1);
            }
        }
    }
}
