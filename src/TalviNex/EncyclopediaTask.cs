/*
 * Extends Task so that scoring a task on an encyclopedia page also updates the page and the game
 * around it. AddScore acts only when the parent is an EncyclopediaInfo. It brackets everything
 * between BeginCheckThemeProgression and EndCheckThemeProgression, scores through the base class
 * only for unlocked pages, and compares task and page tiers from before and after. A task tier
 * rise notifies with the task's name. A page tier rise sets the tier-up animation flag and shows a
 * corner or centered notification, and at the top tier it may record the first S-rank page and
 * unlock a theme achievement.
 */
using System.Linq;
using TalviNex.LevelTheme;
using TalviNex.StatsAndAchievement;
using TalviNex.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TalviNex
{
    /// <summary>
    /// Task on an encyclopedia page; adding score drives rank-ups, notifications, S-rank
    /// achievements and logging.
    /// </summary>
    public class EncyclopediaTask : Task
    {
        public override void AddScore(int addedScore = 1)
        {
            // Logs the data type, the name of the page's Info asset, the task name, the points
            // added and the rank character.
            static void WriteLog(EncyclopediaData data, string taskID, int addedScore, string rank)
            {
                string type = data.Type.ToString();
                string dataName = (data.Info as ScriptableObject).name;
                
                LogManager.Write(new Log_EncyclopediaTask(type, dataName, taskID, addedScore, rank));
            }
            
            // With any other parent nothing happens at all, not even the base scoring.
            if (_parent is EncyclopediaInfo info)
            {
                // Begin and End bracket every score change for theme progression.
                Encyclopedia.BeginCheckThemeProgression(info);
                // Locked entries still get the Begin/End calls, but gain no score.
                if (Encyclopedia.IsUnlocked(info.DataIdentifier))
                {
                    // Page tier and this task's tier are captured before scoring, so each can be
                    // compared afterward.
                    int rankBefore = info.Container.CurrentTier;
                    int curTier = CurrentTier;
                    // Scoring happens between the two snapshots, so any tier change seen below was
                    // caused by this call.
                    base.AddScore(addedScore);

                    bool isUpdated = false;
                    // This task's own tier rose: mark it dirty and show a task rank-up
                    // notification.
                    if (CurrentTier > curTier)
                    {
                        Encyclopedia.SetTaskDirty(info.DataIdentifier, this);
                        // The notification pairs the task's localized name with the superscript
                        // character of its new tier. Example: a task going from tier 1 to 2 shows
                        // its name with tier 2's character.
                        string myName = LocalizedName.GetLocalizedString();
                        string rank = StaticVariable.RankUpNotificationSuperscript.GetLocalizedString(info.Container.GetTierCharacter(CurrentTier));
                        NotificationCenter.Notify<IAcquireMessageFormat>(NotificationPath.RegistrationMessage, Priority.Urgent, new EncyclopediaMessageFormat(info.NotificationIcon, myName, rank, EncyclopediaSingleLineUI.FrameType.Normal, true));
                        isUpdated = true;
                    }

                    int rankNow = info.Container.CurrentTier;
                    // Fetched once and used both for the animation flag and for the log entry.
                    var encyclopediaData = Encyclopedia.GetData(info.DataIdentifier);
                    // The page tier rose because this task moved it.
                    if (rankNow > rankBefore)
                    {
                        // Only raised here; nothing in AddScore clears it.
                        encyclopediaData.PlayTierUpAnimation = true;
                        // Below the last tier a small corner notification is shown; reaching
                        // NumberOfTiers shows the centered rank-up message.
                        if (rankNow < info.Container.NumberOfTiers)
                        {
                            // Example: with 5 tiers, going from 3 to 4 lands here and shows tier
                            // 4's character with an empty second line.
                            var rank = StaticVariable.RankUpNotificationSuperscript.GetLocalizedString(
                                    info.Container.GetTierCharacter(rankNow));
                            NotificationCenter.Notify<IAcquireMessageFormat>(NotificationPath.RegistrationMessage, Priority.Urgent,
                                new EncyclopediaMessageFormat(info.NotificationIcon, rank, string.Empty,
                                    EncyclopediaSingleLineUI.FrameType.Special, true));
                        }
                        else
                        {
                            // At the top tier the centered message names the page's category and
                            // its top rank character.
                            string category = Encyclopedia.GetLocalizedNotificationName(info);
                            string rank = StaticVariable.RankUpNotificationSuperscript.GetLocalizedString(
                                    info.Container.GetTierCharacter(rankNow));
                            NotificationCenter.Notify<INotificationArgument>(NotificationPath.LargeCenterMessage, Priority.Urgent,
                                new RankUpMessageFormat(info.NotificationIcon, category, rank));
                            // Records only the first page ever to reach the top rank.
                            if (string.IsNullOrEmpty(StaticVariable.FirstSRankID))
                            {
                                StaticVariable.FirstSRankID = info.DataIdentifier;
                            }

                            // The data is looked up again straight from the dictionary; its Type
                            // decides which achievement, if any, is unlocked.
                            var data = Encyclopedia._dataDictionary[info.DataIdentifier];
                            var dataType = data.Type;

                            // Theme completion is checked only when a page reaches the top tier,
                            // so the last page of a theme to get there is the one that grants the
                            // achievement.
                            void UnlockSRankUserAchievement()
                            {
                                var level = info.LevelThemeType;
                                // The achievement is granted only once every page of this theme
                                // and type is at its top rank.
                                if (Encyclopedia.GetThemeContents(level, data.Type)
                                    .All(x => x.CurrentRank == x.TotalRank))
                                {
                                    // Achievements exist only for three themes and three data
                                    // types; any other pairing unlocks nothing.
                                    var manager = GameplayIngredients.Manager.Get<StatsAndAchievementManager>();
                                    switch (level)
                                    {
                                        case LevelThemeType.GreenForest:
                                            switch (dataType)
                                            {
                                                case Encyclopedia.DataType.Creature:
                                                    manager.UnlockAchievement("ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_GREENFOREST");
                                                    break;
                                                case Encyclopedia.DataType.Potion:
                                                    manager.UnlockAchievement("ACH_UNLOCK_ENCYCLOPEDIA_POTION_S_GREENFOREST");
                                                    break;
                                                case Encyclopedia.DataType.Candy:
                                                    manager.UnlockAchievement("ACH_UNLOCK_ENCYCLOPEDIA_CANDY_S_GREENFOREST");
                                                    break;
                                            }

                                            break;
                                        case LevelThemeType.RainbowForest:
                                            switch (dataType)
                                            {
                                                case Encyclopedia.DataType.Creature:
                                                    manager.UnlockAchievement("ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_RAINBOWFOREST");
                                                    break;
                                                case Encyclopedia.DataType.Potion:
                                                    manager.UnlockAchievement("ACH_UNLOCK_ENCYCLOPEDIA_POTION_S_RAINBOWFOREST");
                                                    break;
                                                case Encyclopedia.DataType.Candy:
                                                    manager.UnlockAchievement("ACH_UNLOCK_ENCYCLOPEDIA_CANDY_S_RAINBOWFOREST");
                                                    break;
                                            }

                                            break;
                                        case LevelThemeType.StarSeaCave:
                                            switch (dataType)
                                            {
                                                case Encyclopedia.DataType.Creature:
                                                    manager.UnlockAchievement("ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_STARSEACAVE");
                                                    break;
                                                case Encyclopedia.DataType.Potion:
                                                    manager.UnlockAchievement("ACH_UNLOCK_ENCYCLOPEDIA_POTION_S_STARSEACAVE");
                                                    break;
                                                case Encyclopedia.DataType.Candy:
                                                    manager.UnlockAchievement("ACH_UNLOCK_ENCYCLOPEDIA_CANDY_S_STARSEACAVE");
                                                    break;
                                            }

                                            break;
                                    }
                                }
                            }

                            // Consumable and Unknown get no achievement.
                            if (dataType != Encyclopedia.DataType.Consumable && dataType != Encyclopedia.DataType.Unknown)
                            {
                                UnlockSRankUserAchievement();
                            }
                        }
                        // Also set when only the page tier rose, so SetLatestPage runs if either
                        // tier changed.
                        isUpdated = true;
                    }

                    // Sent on every scoring call for an unlocked page, whether or not any rank
                    // changed.
                    GameplayIngredients.Messager.Send($"RankUp_{info.DataIdentifier}", null);

                    if (isUpdated)
                    {
                        // Only a call that raised a tier makes this page the latest one.
                        Encyclopedia.SetLatestPage(info);
                    }

                    // The logged rank is the page tier after scoring.
                    WriteLog(encyclopediaData, name, addedScore, info.Container.GetTierCharacter(rankNow));
                }

                Encyclopedia.EndCheckThemeProgression(info);
            }
        }
    }
}
