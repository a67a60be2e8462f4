using System;
using PixelCrushers.QuestMachine;
using TalviNex.SaveMigrations;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 제작 튜토리얼 대화를 마치고 소파 제작 중이거나 가구 제작을 완료한 경우
    /// 제작 해금 글로벌 변수를 설정하는 스크립트
    /// </summary>
    public class _4_21_1_0_CollectiblesCraftingUnlockGlobalVariable : MigrationScript
    {
        /// <summary>
        /// Crafting is unlocked only when the quest has reached the sofa step or is finished and
        /// the tutorial entry is pending.
        /// </summary>
        public override string Version => "4.21.1.0";

        private const int CRAFTING_TUTORIAL_CONVERSATION_ID = 53404;
        private const int CRAFTING_TUTORIAL_CONVERSATION_ENTRY_ID = 9;

        private const int UNLOCK_CRAFTING_GLOVAL_VARIABLE_ID = 697;
        
        // 마이그레이션 실행 전에 먼저 실행되는 작업
        protected override void PreMigration(ES3Settings settings)
        {
            base.PreMigration(settings);
            StartQuestDataMigration();
        }

        protected override void OnMigrate()
        {
            //해금 조건 확인 : (소파 제작 중 또는 가구 제작 완료) & 튜토리얼 대화 진행
            bool isSofaCraftingInbox = CheckQuestNodeState("가구 제작하기", "004_소파 제작", QuestNodeState.Active);
            bool isCraftingComplete = CheckQuestState("가구 제작하기", QuestState.Successful);
            // Both parts are required: quest progress without the tutorial conversation leaves the
            // unlock variable untouched.
            if ((isCraftingComplete || isSofaCraftingInbox) &&
                CheckSimStatus(CRAFTING_TUTORIAL_CONVERSATION_ID, CRAFTING_TUTORIAL_CONVERSATION_ENTRY_ID, SimStatus.WasOffered))
            {
                SetGlobalVariable(UNLOCK_CRAFTING_GLOVAL_VARIABLE_ID, true);
            }

            EndQuestDataMigration();
        }
    }
}
