/*
 * Static hub of three events that let setting owners such as ScreenSetter and ScreenSettingsSaver
 * subscribe to save, load and apply without knowing each other. Raising an event with no
 * subscribers does nothing.
 */
using UnityEngine;

namespace TalviNex
{
    public static class SettingsManager
    {
        public static event System.Action OnApplySettings;
        public static event System.Action OnSaveSettings;
        public static event System.Action OnLoadSettings;

        public static void Save()
        {
            OnSaveSettings?.Invoke();
        }

        public static void Load()
        {
            OnLoadSettings?.Invoke();
        }

        public static void Apply()
        {
            OnApplySettings?.Invoke();
        }

        /// <summary>
        /// Runs after the first scene loads. Load has to come before Apply so the apply handlers
        /// read the restored values rather than defaults.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        public static void ApplyOnLoad()
        {
            Load();
            Apply();
        }
    }
}
