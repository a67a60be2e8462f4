/*
 * Rolls back the fishing tutorial on saves where the Rosie letter was read but related
 * conversations and quest progress do not line up. OnMigrate opens the migration mail and quest
 * data, runs RecoverQuestStates, then closes and saves them. RecoverQuestStates tests two cases
 * against the letter's state as it was before any change. If the letter was read before the
 * receive-letter conversation ran, it only marks the letter unread and makes Rosie unavailable. If
 * the letter was read, the letter conversation ran and Learn Fishing is missing or still waiting
 * to start, it also resets the quest and its nodes, both conversations, the tool save keys,
 * fishing rod items, the fish note flag and a Rosie dialogue variable.
 */
using PixelCrushers.QuestMachine;
using TalviNex.MailSystem;
using UnityEngine;


namespace TalviNex.SaveMigrations
{
    public class _4_20_10_0_RecoverFishingTutorialQuest : MigrationScript
    {
        private static class ItemDefinitions
        {
            public const uint FISHING_ROD = 3181211571;
        }
        private static class Quests
        {
            public static class LearnFishing
            {
                public const string ID = "낚시 배우기";
                public static class Nodes
                {
                    public const string MEET_THE_ROSIE = "프레디 만나러 가기";
                    public const string TALK_TO_ROSIE = "000_프레디에게 말 걸기";
                    public const string LEARN_HOW_TO_FISHING = "001_낚시 방법 획득";
                    public const string DELIVER_FISH_TO_ROSIE = "002_프레디에게 물고기 전달";
                    public const string LAST_NODE = "Last_낚시 튜토리얼 완료";
                }
            }
        }

        private static class SaveKeys
        {
            public static class ToolSaver
            {
                public const string PREFIX = "Player_Tool_";
                public const string CURRENT_INDEX = SaveKeys.ToolSaver.PREFIX + "CurrentToolIndex";
                public const string FISHING_ROD = SaveKeys.ToolSaver.PREFIX + "FishingRod";
            }
        }

        private static class GlobalVariables
        {
            public static class Bool
            {
                /// <summary>
                /// C# has no octal literals, so the leading zero is ignored and this ID is 48.
                /// </summary>
                public const int IS_ROSIE_AVAILABLE = 048;
                public const int IS_FISH_NOTE_UNLOCKED = 603;
            }
        }

        private static class RosieConversations_WelcomeRosie
        {
            public const int RECEIVE_LETTER = 5700;
            public const int LETTER_ROSIE = 5701;
            public const int INDIVIDUAL_NPC_QUEST_UI = 5503;
        }

        private static class DialogueVariables
        {
            public const string FIRST_TALK = "NPC_Rosie.FirstTalk";
        }
        /// <summary>
        /// Catalog ID of the letter whose read state both recovery cases test and reset.
        /// </summary>
        private const string MAIL_CATALOG_ID_FISHING = "EllieMain_RosieComeBackLetter";
        public override string Version => "4.20.10.0";

        /// <summary>
        /// RecoverQuestStates runs inside the StartQuestDataMigration/EndQuestDataMigration pair
        /// and between initializing and saving the migration mail data, because it reads and writes
        /// both quest states and mail states.
        /// </summary>
        protected override void OnMigrate()
        {
            InitializeMigrationMailData();

            StartQuestDataMigration();

            RecoverQuestStates();

            EndQuestDataMigration();

            SaveMigrationMailData();
        }

        /// <summary>
        /// Both cases use hasLetter_letterRosie, which is read once before either case makes
        /// changes, so marking the mail unread in the first case does not stop the second; a save
        /// that matches both gets the mail state and Rosie flag written twice.
        /// </summary>
        private void RecoverQuestStates()
        {
            // 1) 로지의 편지를 읽었지만 '편지 받기' 대화를 아직 실행하지 않았을 때

            var hasLetter_letterRosie = CheckMailState(MAIL_CATALOG_ID_FISHING, Mail.MailState.Seen);
            // True only when the receive-letter conversation's MIG_ENTRY still shows not run.
            var simStatus_receiveLetter = CheckSimStatus(
                    RosieConversations_WelcomeRosie.RECEIVE_LETTER,
                    MIG_ENTRY, SIM_STATUS_NOT_RUN);

            if (hasLetter_letterRosie && simStatus_receiveLetter)
            {
                // 편지를 읽지 않음으로 설정
                SetMailState(MAIL_CATALOG_ID_FISHING, Mail.MailState.None);
                Debug.Log("[_4_20_10_0_RecoverFishingTutorialQuest] 편지를 읽지 않음으로 설정함.");

                // 로지 더이상 만나지 않음
                SetGlobalVariable(GlobalVariables.Bool.IS_ROSIE_AVAILABLE, false);
            }


            // 2) 편지를 읽었고 && 'Learn Fishing' 퀘스트가 없거나 미할당 상태이고 && '로지의 편지' 대화를 실행했을 때
            var learnFishingQuest = GetQuestInPlayerStoryData(Quests.LearnFishing.ID);
            // A quest absent from the player's story data counts the same as one still in
            // WaitingToStart; any other state, such as active or successful, blocks the rollback.
            var isLearnFishingDeniedOrNotAccessed = learnFishingQuest == null
                || (learnFishingQuest != null && learnFishingQuest.GetState() is QuestState.WaitingToStart);
            var simStatus_FirstTalkWithNPCAfterQuestComplete = CheckSimStatus(
                    RosieConversations_WelcomeRosie.LETTER_ROSIE,
                    MIG_ENTRY, SIM_STATUS_WAS_RUN);

            // All three must hold; e.g. a read letter and a run letter conversation with Learn
            // Fishing already active leave this block skipped.
            if (hasLetter_letterRosie && isLearnFishingDeniedOrNotAccessed && simStatus_FirstTalkWithNPCAfterQuestComplete)
            {
                Debug.Log($"[_4_20_10_0_RecoverFishingTutorialQuest] 퀘스트 진행 상황을 되돌리는 중...");

                // 퀘스트 진행 상황 되돌리기
                PixelCrushers.QuestMachine.Quest quest_learnFishingQuest = GetQuest(Quests.LearnFishing.ID);
                if (quest_learnFishingQuest != null)
                {
                    // Uses SetStateRaw for the quest and for each node; a node name that is not
                    // found is skipped by the null-conditional call.
                    quest_learnFishingQuest.SetStateRaw(QuestState.WaitingToStart);
                    quest_learnFishingQuest.GetNode(Quests.LearnFishing.Nodes.MEET_THE_ROSIE)
                        ?.SetStateRaw(QuestNodeState.Inactive);
                    quest_learnFishingQuest.GetNode(Quests.LearnFishing.Nodes.TALK_TO_ROSIE)
                        ?.SetStateRaw(QuestNodeState.Inactive);
                    quest_learnFishingQuest.GetNode(Quests.LearnFishing.Nodes.LEARN_HOW_TO_FISHING)
                        ?.SetStateRaw(QuestNodeState.Inactive);
                    quest_learnFishingQuest.GetNode(Quests.LearnFishing.Nodes.DELIVER_FISH_TO_ROSIE)
                        ?.SetStateRaw(QuestNodeState.Inactive);
                    quest_learnFishingQuest.GetNode(Quests.LearnFishing.Nodes.LAST_NODE)
                        ?.SetStateRaw(QuestNodeState.Inactive);
                }

                // Repeats the unread reset from the first case, since this case can apply when
                // that one did not, e.g. when the receive-letter conversation had already run.
                SetMailState(MAIL_CATALOG_ID_FISHING, Mail.MailState.None);
                Debug.Log("[_4_20_10_0_RecoverFishingTutorialQuest] 편지를 읽지 않음으로 설정함.");

                SetGlobalVariable(GlobalVariables.Bool.IS_ROSIE_AVAILABLE, false);

                // Set sim status for conversation 'Rosie.WelcomeRosie/5700 RecieveLetter' to not run
                ChangeAllDialogueEntriesSimStatusInConversation(RosieConversations_WelcomeRosie.RECEIVE_LETTER, SIM_STATUS_NOT_RUN);
                Debug.Log(
                    $"[{nameof(_4_20_10_0_RecoverFishingTutorialQuest)}] " +
                    $"대화 ID {RosieConversations_WelcomeRosie.RECEIVE_LETTER}" +
                    $"를 모두 {SIM_STATUS_NOT_RUN}로 설정함.");

                // Set sim status for conversation 'Rosie.WelcomeRosie/5701 LetterRosie' to not run
                ChangeAllDialogueEntriesSimStatusInConversation(RosieConversations_WelcomeRosie.LETTER_ROSIE, SIM_STATUS_NOT_RUN);
                Debug.Log(
                    $"[{nameof(_4_20_10_0_RecoverFishingTutorialQuest)}] " +
                    $"대화 ID {RosieConversations_WelcomeRosie.LETTER_ROSIE}" +
                    $"를 모두 {SIM_STATUS_NOT_RUN}로 설정함.");

                // Set '0' to player pref key 'Player_Tool_CurrentToolIndex'.
                Save(SaveKeys.ToolSaver.CURRENT_INDEX, 0);

                // Set 'false' to player pref key 'Player_Tool_FishingRod'.
                Save(SaveKeys.ToolSaver.FISHING_ROD, false);
                Debug.Log($"[_4_20_10_0_RecoverFishingTutorialQuest] 세이브 키 '{SaveKeys.ToolSaver.CURRENT_INDEX}'를 0으로 설정함.");
                Debug.Log($"[_4_20_10_0_RecoverFishingTutorialQuest] 세이브 키 '{SaveKeys.ToolSaver.FISHING_ROD}'를 false로 설정함.");

                // Remove fishing rod item out of inventories and containers.
                RemoveItemInAllInventory(ItemDefinitions.FISHING_ROD);
                Debug.Log($"[{nameof(_4_20_10_0_RecoverFishingTutorialQuest)}] 모든 인벤토리에서 낚싯대 아이템 ID {ItemDefinitions.FISHING_ROD}를 제거함.");

                // Set bool global variable 'IsFishNoteUnlocked' to 'false'.
                SetGlobalVariable(GlobalVariables.Bool.IS_FISH_NOTE_UNLOCKED, false);
                Debug.Log($"[{nameof(_4_20_10_0_RecoverFishingTutorialQuest)}] 글로벌 변수 {GlobalVariables.Bool.IS_FISH_NOTE_UNLOCKED}를 false로 설정함.");

                // Set dialogue variable 'NPC_Rosie.FirstTalk' to false
                SetDialogueVariable(DialogueVariables.FIRST_TALK, false);
                Debug.Log($"[{nameof(_4_20_10_0_RecoverFishingTutorialQuest)}] 다이얼로그 변수 {DialogueVariables.FIRST_TALK}를 false로 설정함.");


            }
        }
    }
}
