/*
 * Holds three volume values, each defaulting to 1, and ties them to SettingsManager's save, load
 * and apply events, which it subscribes to before the first scene loads; Apply pushes each value
 * to its audio category.
 */
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The player's volume settings (0 to 1) for music, ambience and sound effects: kept in
    /// PlayerPrefs with the other settings and applied to the audio categories.
    /// </summary>
    public static class AudioSetter
    {
        /// <summary>
        /// Each volume is stored under this prefix plus its category name, e.g.
        /// System_Settings_Audio_Music.
        /// </summary>
        private const string PREF_KEY = "System_Settings_Audio_";
        private const string MUSIC_CATEGORY = "Music";
        private const string AMBIENCE_CATEGORY = "Ambience";
        private const string SFX_CATEGORY = "SFX";

        public static float MusicVolume { get; set; } = 1f;
        public static float AmbienceVolume { get; set; } = 1f;
        public static float SfxVolume { get; set; } = 1f;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            SettingsManager.OnSaveSettings += Save;
            SettingsManager.OnLoadSettings += Load;
            SettingsManager.OnApplySettings += Apply;
        }

        /// <summary>
        /// Each Apply method can be called alone to push one value without touching the other two.
        /// </summary>
        public static void ApplyMusicVolume() => AudioController.SetCategoryVolume(MUSIC_CATEGORY, MusicVolume);

        public static void ApplyAmbienceVolume() => AudioController.SetCategoryVolume(AMBIENCE_CATEGORY, AmbienceVolume);

        public static void ApplySfxVolume() => AudioController.SetCategoryVolume(SFX_CATEGORY, SfxVolume);

        private static void Apply()
        {
            ApplyMusicVolume();
            ApplyAmbienceVolume();
            ApplySfxVolume();
        }

        private static void Save()
        {
            PlayerPrefs.SetFloat(PREF_KEY + MUSIC_CATEGORY, MusicVolume);
            PlayerPrefs.SetFloat(PREF_KEY + AMBIENCE_CATEGORY, AmbienceVolume);
            PlayerPrefs.SetFloat(PREF_KEY + SFX_CATEGORY, SfxVolume);
            // Writes the preferences to disk now instead of waiting for the application to quit.
            PlayerPrefs.Save();
        }

        private static void Load()
        {
            // A missing key reads as 1, full volume, matching the property defaults.
            MusicVolume = PlayerPrefs.GetFloat(PREF_KEY + MUSIC_CATEGORY, 1f);
            AmbienceVolume = PlayerPrefs.GetFloat(PREF_KEY + AMBIENCE_CATEGORY, 1f);
            SfxVolume = PlayerPrefs.GetFloat(PREF_KEY + SFX_CATEGORY, 1f);
        }
    }
}
