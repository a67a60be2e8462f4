/*
 * Stores the applied binding overrides and the preset index as JSON under one PlayerPrefs key.
 * Load runs whenever SettingsManager raises OnLoadSettings. When there is no save, or the save's
 * version differs, Load flags the preset popup instead of applying anything.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Keeps the applied key binding overrides and the chosen input preset in the player prefs. With
    /// nothing saved yet (or a save of another version) the preset popup is asked for.
    /// </summary>
    public static class InputSettingsSaver
    {
        private const string PREF_KEY = "System_Settings_Input";

        private class Data
        {
            /// <summary>
            /// Any mismatch with CURRENT_VERSION discards the whole save, preset included.
            /// </summary>
            public int Version;
            public int PresetIndex;
            /// <summary>
            /// The initializer keeps it non-null for data built in code. JSON holding an explicit
            /// null can still null it, which Load replaces with an empty dictionary.
            /// </summary>
            public Dictionary<string, InputSettingsSetter.OverrideEntry> Overrides = new Dictionary<string, InputSettingsSetter.OverrideEntry>();
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitializeInputSettingsSaveLoadEvent()
        {
            // Removing before adding keeps a single subscription even when this runs more than
            // once.
            SettingsManager.OnLoadSettings -= Load;
            SettingsManager.OnLoadSettings += Load;
        }

        public static void Save()
        {
            var data = new Data
            {
                Version = InputSettingsSetter.CURRENT_VERSION,
                PresetIndex = InputSettingsSetter.SelectedInputPresetIndex,
                Overrides = InputSettingsSetter.AppliedOverrideEntries,
            };
            // PlayerPrefs.Save writes to disk at once rather than waiting for the application to
            // quit.
            PlayerPrefs.SetString(PREF_KEY, JsonConvert.SerializeObject(data));
            PlayerPrefs.Save();
        }

        public static void Load()
        {
            // Runs before any early return, so the lookup is built even when no save exists.
            InputSettingsSetter.BuildBindingLookup();
            var json = PlayerPrefs.GetString(PREF_KEY, null);
            var data = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<Data>(json);
            // Example: a save with Version 1 read when CURRENT_VERSION is 2 only sets the popup
            // flag, and the default bindings stay.
            if (data == null || data.Version != InputSettingsSetter.CURRENT_VERSION)
            {
                InputSettingsSetter.IsInputPresetPopupNeeded = true;
                return;
            }

            // The preset is set first, then the saved overrides are passed in and applied, so the
            // overrides are the last step.
            InputSettingsSetter.SetInputPreset(data.PresetIndex);
            InputSettingsSetter.ApplyDraftOverrideEntries(data.Overrides ?? new Dictionary<string, InputSettingsSetter.OverrideEntry>());
            InputSettingsSetter.ApplyOverrides();
        }
    }
}
