using System;

namespace TalviNex.Save.Metadata
{
    /// <summary>
    /// What the save list shows of a save without loading it, kept beside the save file.
    /// InGameTime and QuestData are JSON of GameDateTime and CurrentTopPriorityQuestData;
    /// SaveFileHistory is the JSON of the save history.
    /// </summary>
    [Serializable]
    public class SaveMetadata
    {
        public string Version;
        public string InGameTime;
        public string QuestData;
        public long SystemTimeTick;
        public string SaveFileHistory;

        /// <summary>
        /// A save older than the oldest version the migrations can bring up to date, or of an
        /// unreadable version, can no longer be loaded.
        /// </summary>
        public bool IsExpiredVersion()
        {
            return !SaveVersion.TryParse(Version, out var version)
                   || version.IsUnknown
                   || version < new SaveVersion(SaveMigration.MinimumVersion);
        }
    }
}
