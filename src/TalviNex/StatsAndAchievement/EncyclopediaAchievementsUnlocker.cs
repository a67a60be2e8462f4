/*
 * Unlocks encyclopedia achievements for the GreenForest, RainbowForest and StarSeaCave themes by
 * checking the player's encyclopedia entries. `Unlock` runs two passes in order. The first grants
 * a theme achievement once every entry of that theme is unlocked. The second grants a per-theme,
 * per-data-type achievement once every entry of that pair has reached its top rank. The filtered
 * theme list and data-type list are built on first use and cached in fields, so later calls reuse
 * them.
 */
using System;
using System.Linq;
using TalviNex.LevelTheme;

namespace TalviNex.StatsAndAchievement {
    public class EncyclopediaAchievementsUnlocker : IAchievementsUnlocker {
        /// <summary>
        /// Every theme value except None and Station. Either pass fills it on first use, so the two
        /// passes may run in any order.
        /// </summary>
        private LevelThemeType[] _allLevelThemeTypes;
        private Encyclopedia.DataType[] _allEncyclopediaDataType;

        /// <summary>
        /// Both passes only ever unlock achievements and never revoke them, so calling this again
        /// after an earlier unlock is harmless as far as this code goes.
        /// </summary>
        public void Unlock(StatsAndAchievementManager manager) {
            UnlockAllPageUnlockAchievements(manager);
            UnlockAllSRankAchievements(manager);
        }

        private void UnlockAllPageUnlockAchievements(StatsAndAchievementManager manager) {
            // Lazy init of the shared theme cache. The same check appears in the S-rank pass, so
            // whichever runs first builds it.
            if (_allLevelThemeTypes == null) {
                _allLevelThemeTypes = LevelThemeTypeExtension.VALUES
                    .Where(x => x != LevelThemeType.None && x != LevelThemeType.Station)
                    .ToArray();
            }

            foreach (var themeType in _allLevelThemeTypes) {
                var contents = Encyclopedia.GetThemeContents(themeType);
                // `All` returns true on an empty sequence, so a theme with no encyclopedia
                // contents counts as fully unlocked.
                if (!contents.All(x => x.IsUnlocked)) {
                    continue;
                }

                // Only three themes map to an achievement ID. Any other theme that passes the
                // check is silently ignored.
                switch (themeType) {
                    case LevelThemeType.GreenForest:
                        manager.UnlockAchievement("ACH_UNLOCK_ALL_ENCYCLOPEDIA_GREENFOREST");
                        break;
                    case LevelThemeType.RainbowForest:
                        manager.UnlockAchievement("ACH_UNLOCK_ALL_ENCYCLOPEDIA_RAINBOWFOREST");
                        break;
                    case LevelThemeType.StarSeaCave:
                        manager.UnlockAchievement("ACH_UNLOCK_ALL_ENCYCLOPEDIA_STARSEACAVE");
                        break;
                }
            }
        }

        private void UnlockAllSRankAchievements(StatsAndAchievementManager manager) {
            if (_allLevelThemeTypes == null) {
                _allLevelThemeTypes = LevelThemeTypeExtension.VALUES
                    .Where(x => x != LevelThemeType.None && x != LevelThemeType.Station)
                    .ToArray();
            }

            if (_allEncyclopediaDataType == null) {
                // Unknown is only a placeholder value.
                var value = Enum.GetValues(typeof(Encyclopedia.DataType)) as Encyclopedia.DataType[];
                _allEncyclopediaDataType =
                    value.Where(x => x != Encyclopedia.DataType.Unknown)
                        .ToArray();
            }

            foreach (var levelThemeType in _allLevelThemeTypes) {
                foreach (var dataType in _allEncyclopediaDataType) {
                    var contents = Encyclopedia.GetThemeContents(levelThemeType, dataType);
                    // S rank means `CurrentRank == TotalRank` for every entry of this theme and
                    // data type. For example, two creatures at 3/3 and 2/3 fail, while both at 3/3
                    // pass. An empty set also passes.
                    if (!contents.All(x => x.CurrentRank == x.TotalRank)) {
                        continue;
                    }

                    // Data types without a case (anything besides Creature, Potion and Candy)
                    // grant nothing.
                    switch (levelThemeType) {
                        case LevelThemeType.GreenForest:
                            switch (dataType) {
                                case Encyclopedia.DataType.Creature:
                                    manager.UnlockAchievement(
                                        "ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_GREENFOREST");
                                    break;
                                case Encyclopedia.DataType.Potion:
                                    manager.UnlockAchievement(
                                        "ACH_UNLOCK_ENCYCLOPEDIA_POTION_S_GREENFOREST");
                                    break;
                                case Encyclopedia.DataType.Candy:
                                    manager.UnlockAchievement(
                                        "ACH_UNLOCK_ENCYCLOPEDIA_CANDY_S_GREENFOREST");
                                    break;
                            }

                            // This `continue` belongs to the inner data-type loop, so it just
                            // moves on to the next data type for the same theme.
                            continue;
                        case LevelThemeType.RainbowForest:
                            switch (dataType) {
                                case Encyclopedia.DataType.Creature:
                                    manager.UnlockAchievement(
                                        "ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_RAINBOWFOREST");
                                    break;
                                case Encyclopedia.DataType.Potion:
                                    manager.UnlockAchievement(
                                        "ACH_UNLOCK_ENCYCLOPEDIA_POTION_S_RAINBOWFOREST");
                                    break;
                                case Encyclopedia.DataType.Candy:
                                    manager.UnlockAchievement(
                                        "ACH_UNLOCK_ENCYCLOPEDIA_CANDY_S_RAINBOWFOREST");
                                    break;
                            }

                            continue;
                        case LevelThemeType.StarSeaCave:
                            switch (dataType) {
                                case Encyclopedia.DataType.Creature:
                                    manager.UnlockAchievement(
                                        "ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_STARSEACAVE");
                                    break;
                                case Encyclopedia.DataType.Potion:
                                    manager.UnlockAchievement(
                                        "ACH_UNLOCK_ENCYCLOPEDIA_POTION_S_STARSEACAVE");
                                    break;
                                case Encyclopedia.DataType.Candy:
                                    manager.UnlockAchievement(
                                        "ACH_UNLOCK_ENCYCLOPEDIA_CANDY_S_STARSEACAVE");
                                    break;
                            }

                            continue;
                    }
                }
            }
        }
    }
}
