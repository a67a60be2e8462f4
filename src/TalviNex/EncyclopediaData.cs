/*
 * Represents the runtime entry for one encyclopedia page, keyed by an ID and a local page index.
 * Its interface members answer each read by querying the static Encyclopedia with the ID, or by
 * reading Info's task container. The public fields hold progress state that EncyclopediaSaver
 * saves and restores.
 */
using System;
using System.Collections.Generic;

namespace TalviNex
{
    public class EncyclopediaData : IEncyclopediaContentModelSchema
    {
        string IEncyclopediaContentModelSchema.ID => _id;
        int IEncyclopediaContentModelSchema.LocalPageIndex => _localPageIndex;
        string IEncyclopediaContentModelSchema.Name => Encyclopedia.GetEncyclopediaInfo(_id).LocalizedName;
        UnityEngine.Sprite IEncyclopediaContentModelSchema.Icon => Encyclopedia.GetEncyclopediaInfo(_id).NotificationIcon;
        bool IEncyclopediaContentModelSchema.IsUnlocked => Encyclopedia.IsUnlocked(_id);
        bool IEncyclopediaContentModelSchema.IsUnlockedNow => Encyclopedia.IsUnlockedNow(_id);
        int IEncyclopediaContentModelSchema.CurrentRank => Encyclopedia.GetTaskTier(_id);
        /// <summary>
        /// Gives 0 when GetTaskData returns null.
        /// </summary>
        int IEncyclopediaContentModelSchema.TotalRank => Encyclopedia.GetTaskData(_id)?.NumberOfTiers ?? 0;

        /// <summary>
        /// HasTask and TaskCount go through Info, so Info must be set before either is read.
        /// </summary>
        bool IEncyclopediaContentModelSchema.HasTask => Info.Container.Tasks.Count > 0;
        int IEncyclopediaContentModelSchema.TaskCount => Info.Container.Tasks.Count;
        Encyclopedia.DataType IEncyclopediaContentModelSchema.CategoryType => Type;
        LevelTheme.LevelThemeType IEncyclopediaContentModelSchema.ThemeType => Encyclopedia.GetEncyclopediaInfo(_id).LevelThemeType;

        private readonly string _id;
        private readonly int _localPageIndex;
        /// <summary>
        /// -1 is the value the loader forces for every page that is not a consumable recipe.
        /// </summary>
        public int UseCount = -1;

        public Encyclopedia.DataType Type;
        public EncyclopediaInfo Info;
        public Encyclopedia.UnlockLevel UnlockLevel;
        public bool PlayTierUpAnimation;
        public Dictionary<Task, float> TaskGauges;
        public int IsDataUpdated;
        public int IsTaskUpdated;
        /// <summary>
        /// These are counters, not flags: any positive value in either one marks the entry as
        /// updated.
        /// </summary>
        public bool IsUpdated => IsDataUpdated > 0 || IsTaskUpdated > 0;

        public EncyclopediaData(string id, int localPageIndex)
        {
            _id = id;
            _localPageIndex = localPageIndex;
        }
    }
}
