/*
 * Unlocks the waste-potion tutorial achievement when one tutorial conversation node has Dialogue
 * System sim status "WasDisplayed".
 */
using PixelCrushers.DialogueSystem;

namespace TalviNex.StatsAndAchievement {
    public class WastePotionTutorialAchievementUnlocker : IAchievementsUnlocker {
        private const int CHECK_CONVERSATION_ID = 274;
        private const int CHECK_CONVERSATION_NODE_ID = 10;

        public void Unlock(StatsAndAchievementManager manager) {
            // The node is looked up by its conversation ID and node ID together. Only the exact
            // status "WasDisplayed" unlocks the achievement.
            if (DialogueLua.GetSimStatus(CHECK_CONVERSATION_ID, CHECK_CONVERSATION_NODE_ID) == "WasDisplayed") {
                manager.UnlockAchievement("ACH_WASTE_POTION_TUTORIAL");
            }
        }
    }
}
