/*
 * Unlocks the house-expansion achievement if either the basement or the second floor has been
 * expanded. Basement expansion is read from numbered global variables, where any nonzero value
 * counts. Second-floor expansion is read from whether either of two dialogue nodes was shown.
 */
using PixelCrushers.DialogueSystem;

namespace TalviNex.StatsAndAchievement {
    public class ExpandWitchHouseAchievementUnlocker : IAchievementsUnlocker {
        /// <summary>
        /// IDs of global variables. Any one holding a nonzero int means the basement was expanded.
        /// </summary>
        private readonly int[] BASEMENT_EXPAND_GLOBAL_VARIABLES = new[] { 203, 204, 205 };

        private struct ConversationInfo {
            public int ConversationID;
            public int NodeID;
        }

        /// <summary>
        /// Conversation/node pairs. If any of them has Dialogue System sim status "WasDisplayed",
        /// the second floor counts as expanded.
        /// </summary>
        private readonly ConversationInfo[] SECOND_FLOOR_EXPAND_CONVERSATION_INFOS = new[] {
            new ConversationInfo { ConversationID = 535, NodeID = 1 },
            new ConversationInfo { ConversationID = 540, NodeID = 1 }
        };

        public void Unlock(StatsAndAchievementManager manager) {
            var isBasementExpanded = false;
            var isSecondFloorExpanded = false;
            foreach (var variable in BASEMENT_EXPAND_GLOBAL_VARIABLES) {
                // The loop stops at the first nonzero variable, since one is enough.
                if (!GlobalVariable.Get<int>(variable).Equals(0)) {
                    isBasementExpanded = true;
                    break;
                }
            }

            // The dialogue check is skipped when the basement already qualifies, because either
            // condition alone grants the achievement.
            if (!isBasementExpanded) {
                foreach (var secondFloorExpandConversationInfo in SECOND_FLOOR_EXPAND_CONVERSATION_INFOS) {
                    if (DialogueLua.GetSimStatus(secondFloorExpandConversationInfo.ConversationID,
                            secondFloorExpandConversationInfo.NodeID) != "WasDisplayed") {
                        continue;
                    }

                    isSecondFloorExpanded = true;
                    break;
                }
            }

            if (isBasementExpanded || isSecondFloorExpanded) {
                manager.UnlockAchievement("ACH_EXPAND_WITCHHOUSE");
            }
        }
    }
}
