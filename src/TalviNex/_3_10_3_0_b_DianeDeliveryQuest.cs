using PixelCrushers.QuestMachine;
using TalviNex.SaveMigrations;

namespace TalviNex
{
    /// <summary>
    /// 3.10.3 업데이트 관련 처리
    /// - "카일라 집의 가시덩굴 조사" 퀘스트를 완료했으나 글로벌 변수 163이 비어 있으면 초기값을 설정
    /// </summary>
    public class _3_10_3_0_b_DianeDeliveryQuest : MigrationScript
    {
        public override string Version => "3.10.3.0-b";

        protected override void OnMigrate()
        {
            StartQuestDataMigration();
            bool isComplete = CheckQuestState("카일라 집의 가시덩굴 조사", QuestState.Successful);
            EndQuestDataMigration();

            // A null or empty string counts as never set, so an existing value is never
            // overwritten.
            bool isFirstTime = string.IsNullOrEmpty(GetGlobalVariable<string>(163));
            
            if (isComplete && isFirstTime)
            {
                SetGlobalVariable(163, "824-1-1 8:0:0");
            }
        }
    }
}
