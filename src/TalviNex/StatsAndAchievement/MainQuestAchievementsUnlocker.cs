/*
 * Unlocks main-quest achievements by finding the furthest story point the player has reached. A
 * fixed table pairs each achievement with a conversation node. The latest table entry whose node
 * was displayed marks progress, and that achievement plus every earlier one is unlocked.
 */
using PixelCrushers.DialogueSystem;

namespace TalviNex.StatsAndAchievement {
    public class MainQuestAchievementsUnlocker : IAchievementsUnlocker {
        /// <summary>
        /// A single main-quest milestone: the achievement to grant and the dialogue node whose
        /// display proves it was reached.
        /// </summary>
        private struct AchievementUnlockConditionInfo {
            public string AchievementID;
            public int ConversationID;
            public int NodeID;
        }

        /// <summary>
        /// Order matters. Entries must run from earliest to latest story milestone, because
        /// reaching entry N is taken to imply that entries 0..N-1 were also reached.
        /// </summary>
        private readonly AchievementUnlockConditionInfo[] UNLOCK_ACHIEVEMENTS_CONVERSATION_INFO
            = new[] {
                new AchievementUnlockConditionInfo {
                    AchievementID = "ACH_MAIN_QUEST_CLEAR_ESCAPE_TRAIN",
                    ConversationID = 260,
                    NodeID = 1
                },
                new AchievementUnlockConditionInfo {
                    AchievementID = "ACH_MAIN_QUEST_CLEAR_START_WITCHHOUSE",
                    ConversationID = 97,
                    NodeID = 32
                },
                new AchievementUnlockConditionInfo {
                    AchievementID = "ACH_MAIN_QUEST_CLEAR_GREENFOREST",
                    ConversationID = 411,
                    NodeID = 1
                },
                new AchievementUnlockConditionInfo {
                    AchievementID = "ACH_MAIN_QUEST_CLEAR_FESTIVAL_PLAZA",
                    ConversationID = 351,
                    NodeID = 36
                },
                new AchievementUnlockConditionInfo {
                    AchievementID = "ACH_MAIN_QUEST_CLEAR_RAINBOWFOREST",
                    ConversationID = 1400,
                    NodeID = 2
                },
                new AchievementUnlockConditionInfo {
                    AchievementID = "ACH_MAIN_QUEST_CLEAR_FESTIVAL_THEATER",
                    ConversationID = 2325,
                    NodeID = 37
                },
                new AchievementUnlockConditionInfo {
                    AchievementID = "ACH_MAIN_QUEST_CLEAR_STARSEACAVE",
                    ConversationID = 95053,
                    NodeID = 1
                },
                new AchievementUnlockConditionInfo {
                    AchievementID = "ACH_MAIN_QUEST_CLEAR_FESTIVAL_ENDING",
                    ConversationID = 48036,
                    NodeID = 24
                }
            };

        public void Unlock(StatsAndAchievementManager manager) {
            // Scans from the end, so the result is the highest index whose node sim status is
            // "WasDisplayed". For example, if only the FESTIVAL_PLAZA node (index 3) was shown,
            // the result is 3.
            var questClearConversationIndex
                = System.Array.FindLastIndex(UNLOCK_ACHIEVEMENTS_CONVERSATION_INFO,
                    x => DialogueLua.GetSimStatus(x.ConversationID, x.NodeID) == "WasDisplayed");
            // -1 means no milestone node was displayed, so nothing is unlocked.
            if (questClearConversationIndex < 0) {
                return;
            }

            // Walks back to index 0. With index 3, this unlocks FESTIVAL_PLAZA, GREENFOREST,
            // START_WITCHHOUSE and ESCAPE_TRAIN, even if earlier nodes' statuses are not
            // "WasDisplayed".
            for (var index = questClearConversationIndex; index >= 0; index--) {
                var info = UNLOCK_ACHIEVEMENTS_CONVERSATION_INFO[index];
                manager.UnlockAchievement(info.AchievementID);
            }
        }
    }
}
