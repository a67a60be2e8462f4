/*
 * Unlocks the cat friendship achievements up to the highest tier the player's cats have reached.
 * Unlock filters all friendship data down to cats, then checks levels from the top: 3 or above,
 * then exactly 2, then exactly 1. It stops at the first group that has any cat. If any cat in that
 * group is at max level, the group counts one tier higher, and every tier from 1 up to that one is
 * unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.Cat;
using TalviNex.Friendship;
using UnityEngine;

namespace TalviNex.StatsAndAchievement
{
    public class CatFriendshipAchievementUnlocker : IAchievementsUnlocker
    {
        /// <summary>
        /// Set at the start of each Unlock call so UnlockCatFriendshipAchievement can reach the
        /// manager.
        /// </summary>
        private StatsAndAchievementManager _statsAndAchievementManager;
        private const int LV1_VALUE = 1;
        private const int LV2_VALUE = 2;
        private const int LV3_VALUE = 3;
        private const int LV4_VALUE = 4;
        public void Unlock(StatsAndAchievementManager manager)
        {
            _statsAndAchievementManager = manager;
            // This is a lazy query, so each later Where runs it again over the friendship data.
            var catsData = FriendshipHandler.GetAllCharacterData().Where(x => x.Item2.Type == FriendshipData.DataType.Cat);

            // Lv.3以上の猫データ
            var hasHighLevelCat = catsData.Where(x => x.Item2.Level >= LV3_VALUE);

            // 猫データが1つでもあるなら
            if (hasHighLevelCat.Any())
            {
                // 1匹でも成長マックスなら
                if (HasMaxLevelCatData(hasHighLevelCat))
                {
                    UnlockCatFriendshipAchievement(LV4_VALUE);
                }
                else
                {
                    UnlockCatFriendshipAchievement(LV3_VALUE);
                }
                return;
            }

            // Lv.2のデータがあるかチェック
            var hasLv2Cat = catsData.Where(x => x.Item2.Level == LV2_VALUE);
            if (hasLv2Cat.Any())
            {
                // 1匹でも成長マックスなら
                if (HasMaxLevelCatData(hasLv2Cat))
                {
                    UnlockCatFriendshipAchievement(LV3_VALUE);
                }
                else
                {
                    UnlockCatFriendshipAchievement(LV2_VALUE);
                }

                return;
            }

            // Lv.1のデータがあるかチェック
            var hasLv1Cat = catsData.Where(x => x.Item2.Level == LV1_VALUE);
            // If no cat is at level 1 or above, nothing is unlocked.
            if (hasLv1Cat.Any())
            {
                UnlockCatFriendshipAchievement(LV1_VALUE);
            }
        }

        /// <summary>
        /// Item1 is the id used to look up each cat's data, and the result is true if any cat in
        /// the group is at max level.
        /// </summary>
        bool HasMaxLevelCatData(IEnumerable<(string, FriendshipData)> catDataWithID)
        {
            return catDataWithID.Select(data => CatDataManager.GetCatData(data.Item1)).Any(catData => catData.IsMaxLevel);
        }

        private void UnlockCatFriendshipAchievement(int achievedHighestLevel)
        {
            // Tiers are cumulative: a value of 3 unlocks LV1, LV2 and LV3 but not LV4, and a value
            // below 1 unlocks nothing.
            if (achievedHighestLevel >= LV1_VALUE)
            {
                _statsAndAchievementManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_CAT_LV1");
            }
            if (achievedHighestLevel >= LV2_VALUE)
            {
                _statsAndAchievementManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_CAT_LV2");
            }
            if (achievedHighestLevel >= LV3_VALUE)
            {
                _statsAndAchievementManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_CAT_LV3");
            }
            if (achievedHighestLevel >= LV4_VALUE)
            {
                _statsAndAchievementManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_CAT_LV4");
            }
        }
    }
}
