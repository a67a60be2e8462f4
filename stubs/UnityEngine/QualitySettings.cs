// Stand-in for UnityEngine.QualitySettings (Unity engine graphics quality): the settings kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static float lodBias { get; set; } = 1f;
        public static string[] names { get; } = { "Default" };
        static int s_Level;
        public static int GetQualityLevel() => s_Level;
        /// <summary>
        /// Only the index is stored here, and no other setting changes with it. In Unity, changing
        /// the level also applies that level's settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_Level = index;
    }
}
