/*
 * Unlocks the landmark-upgrade achievement when one Quest Machine quest has reached the Successful
 * state.
 */
using PixelCrushers.QuestMachine;

namespace TalviNex.StatsAndAchievement {
    public class UpgradeLandmarkAchievementUnlocker : IAchievementsUnlocker {
        private const string CHECK_QUEST_ID = "랜드마크 수리";

        public void Unlock(StatsAndAchievementManager manager) {
            // Any state other than Successful, such as active or abandoned, leaves the achievement
            // locked.
            if(QuestMachine.GetQuestState(CHECK_QUEST_ID, null) == QuestState.Successful) {
                manager.UnlockAchievement("ACH_UPGRADE_LANDMARK");
            }
        }
    }
}
