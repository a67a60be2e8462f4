/*
 * Unlocks up to three tiered NPC friendship achievements, based on the highest friendship level
 * any NPC has reached.
 */
using System.Linq;
using TalviNex.Friendship;

namespace TalviNex.StatsAndAchievement {
    public class NPCFriendshipAchievementsUnlocker : IAchievementsUnlocker {
        public void Unlock(StatsAndAchievementManager manager) {
            // Keeps only NPC-type entries and takes the highest level. `Distinct` does not change
            // the maximum. With no NPC entries, `Max` throws, and the caller's try/catch logs it.
            var maxFriendshipLevel = FriendshipHandler.GetAllCharacterData()
                .Where(x => x.Item2.Type == FriendshipData.DataType.NPC)
                .Select(x => x.Item2.Level).Distinct()
                .Max();
            // Tiers nest. For example, a max level of 2 unlocks LV1 and LV2 but not LV3.
            if (maxFriendshipLevel > 0) {
                manager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_NPC_LV1");
                if (maxFriendshipLevel > 1) {
                    manager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_NPC_LV2");
                    if (maxFriendshipLevel > 2) {
                        manager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_NPC_LV3");
                    }
                }
            }
        }
    }
}
