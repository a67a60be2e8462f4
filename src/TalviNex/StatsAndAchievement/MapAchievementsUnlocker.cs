/*
 * Unlocks a full-map achievement for each of three areas once every minimap entry for that area is
 * unlocked. It reads the minimap table keys, keeps those naming one of the three areas, and groups
 * them by the prefix before the first underscore.
 */
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.MiniMap;

namespace TalviNex.StatsAndAchievement {
    public class MapAchievementsUnlocker : IAchievementsUnlocker {
        public void Unlock(StatsAndAchievementManager manager) {
            var miniMapData = ContentDatabaseHandler.GetTable<MiniMapDataTableAsset>();
            // Keys are grouped by the text before the first '_'. For example, "GreenForest_01" and
            // "GreenForest_02" both fall under "GreenForest". A matching key with no '_' makes
            // `IndexOf` return -1, and `Substring` then throws.
            var miniMapLevelIds = miniMapData.Keys.Where(x => x.Contains("GreenForest")
                    || x.Contains("RainbowForest")
                    || x.Contains("StarSeaCave"))
                .GroupBy(x => x.Substring(0, x.IndexOf('_')));

            foreach (var miniMapLevelId in miniMapLevelIds) {
                // Every key in the group must report unlocked. A group whose prefix is not exactly
                // one of the three names matches no case below.
                if (miniMapLevelId.All(MiniMapDataHandler.IsUnlocked)) {
                    switch (miniMapLevelId.Key) {
                        case "GreenForest":
                            manager.UnlockAchievement("ACH_UNLOCK_ALL_MAP_GREENFOREST");
                            break;
                        case "RainbowForest":
                            manager.UnlockAchievement("ACH_UNLOCK_ALL_MAP_RAINBOWFOREST");
                            break;
                        case "StarSeaCave":
                            manager.UnlockAchievement("ACH_UNLOCK_ALL_MAP_STARSEACAVE");
                            break;
                    }
                }
            }
        }
    }
}
