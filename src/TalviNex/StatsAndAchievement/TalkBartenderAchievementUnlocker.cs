/*
 * Unlocks the bartender-talk achievement if a specific conversation node has Dialogue System sim
 * status "WasDisplayed".
 */
using PixelCrushers.DialogueSystem;

namespace TalviNex.StatsAndAchievement {
    public class TalkBartenderAchievementUnlocker : IAchievementsUnlocker {
        private const int CHECK_CONVERSATION_ID = 327;
        private const int CHECK_CONVERSATION_NODE_ID = 325;

        public void Unlock(StatsAndAchievementManager manager) {
            // Only the "WasDisplayed" status counts. A node that was merely offered and never
            // shown does not unlock the achievement.
            if (DialogueLua.GetSimStatus(CHECK_CONVERSATION_ID, CHECK_CONVERSATION_NODE_ID)== "WasDisplayed") {
                manager.UnlockAchievement("ACH_TALK_BARTENDER");
            }
        }
    }
}
