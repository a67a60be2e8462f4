/*
 * Repairs quest data after story changes. For two quests whose named node is still active, the
 * quest is handed back to its NPC and that NPC's conversation is set. For two quests already
 * finished, a completion flag is set in a global variable. OnMigrate does every quest query and
 * quest action between StartQuestDataMigration and EndQuestDataMigration.
 */
using PixelCrushers.QuestMachine;
using TalviNex.SaveMigrations;

namespace TalviNex
{
    /// <summary>
    /// 스토리 변경 사항에 따른 퀘스트 데이터 마이그레이션
    /// 1. 진행 중인 퀘스트 노드를 담당 NPC에게 다시 맡기고 대화를 지정
    /// - A존 분수 수리 : 03_파티 시작
    /// - 용을 저주하는 자 : 000_후추 확인하기
    /// 2. 완료된 퀘스트에 대응하는 글로벌 변수 설정
    /// - A존 분수 수리, 모두의 무대
    /// </summary>
    public class _4_14_2_0_MigrateStorylineChanges : MigrationScript
    {
        public override string Version => "4.14.2.0";
        
        #region Constant Variables

        /// <summary>
        /// Global variable IDs grouped by value type; both are written as true.
        /// </summary>
        private static class GlobalVars
        {
            public static class Bool
            {
                public const int REPAIR_FOUNTAIN_COMPLETE = 2150;
                public const int REPAIR_STAGE_COMPLETE = 2151;
            }
        }

        /// <summary>
        /// Actor IDs and conversation titles, used in pairs by MigrateQuestData: Enite with the
        /// fountain-completion conversation, and Aurea with the dragon conversation.
        /// </summary>
        private static class Actor
        {
            public const string ENITE = "Enite";
            public const string AUREA = "Aurea";
            
            public static class Conversations
            {
                public const string REPAIR_FOUNTAIN_COMPLETE = "People/Enite/Quest/RepairAZoneComplete";
                public const string WHO_CURSES_DRAGON = "People/Aurea/Quest/WhoCursesDragon";
            }
        }
        
        private static class Quest
        {
            public static class RepairFountain
            {
                public const string ID = "A존 분수 수리";
                public const string NODE_ID_BEGIN_PARTY = "03_파티 시작";
            }

            public static class StageForEveryone
            {
                public const string ID = "모두의 무대";
            }

            public static class TheDragonCurser
            {
                public const string ID = "용을 저주하는 자";
                public const string NODE_ID_CHECK_PEPPER = "000_후추 확인하기";
            }
        }
        
        
        #endregion

        protected override void OnMigrate()
        {
            StartQuestDataMigration();
            MigrateQuestData(Quest.RepairFountain.ID, Quest.RepairFountain.NODE_ID_BEGIN_PARTY, Actor.ENITE, Actor.Conversations.REPAIR_FOUNTAIN_COMPLETE);
            MigrateQuestData(Quest.TheDragonCurser.ID, Quest.TheDragonCurser.NODE_ID_CHECK_PEPPER, Actor.AUREA, Actor.Conversations.WHO_CURSES_DRAGON);
            
            // This runs after both node migrations in the same session; a quest that is still
            // active fails the check and leaves its flag unset.
            if (CheckQuestState(Quest.RepairFountain.ID, QuestState.Successful))
            {
                SetGlobalVariable(GlobalVars.Bool.REPAIR_FOUNTAIN_COMPLETE, true);
            }

            if (CheckQuestState(Quest.StageForEveryone.ID, QuestState.Successful))
            {
                SetGlobalVariable(GlobalVars.Bool.REPAIR_STAGE_COMPLETE, true);
            }
            
            EndQuestDataMigration();
        }

        /// <summary>
        /// Changes nothing unless both the quest and the given node are active. When both are, it
        /// gives the quest to the actor and points it at the conversation, passing 0 as the third
        /// argument.
        /// </summary>
        private void MigrateQuestData(string questID, string nodeID, string actorID, string conversationTitle)
        {
            if (CheckQuestState(questID, QuestState.Active) == false)
            {
                return;
            }

            if (CheckQuestNodeState(questID, nodeID, QuestNodeState.Active) == false)
            {
                return;
            }
            
            GiveQuestToNPCQuestAction(questID, actorID);
            SetConversationDataQuestAction(questID, conversationTitle, 0);
        }
    }
}
