using System;
using UnityEngine;

namespace TalviNex.Save
{
    /// <summary>
    /// Keyed values of the session being played. They live in the save cache
    /// (<see cref="ES3SettingsCache"/>) until a cache saver writes the cache into a save file.
    /// </summary>
    public static class SaveFunction
    {
        public static void Save<T>(string key, T value, bool log = true, string settingsPath = null)
        {
            ES3.Save(key, value, ES3SettingsCache.Get(settingsPath));
            if (log)
            {
                Debug.Log($"[Save] {key}");
            }
        }

        /// <summary>
        /// False, with the default value, when the key is missing or its value can't be read as T.
        /// </summary>
        public static bool Load<T>(string key, out T value, string settingsPath = null)
        {
            var settings = ES3SettingsCache.Get(settingsPath);
            if (!ES3.KeyExists(key, settings))
            {
                value = default;
                return false;
            }

            try
            {
                value = ES3.Load<T>(key, settings);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError($"[Load] '{key}' could not be read as {typeof(T).Name}: {exception.Message}");
                value = default;
                return false;
            }
        }

        /// <summary>
        /// Throws when the key is missing; callers check KeyExists first.
        /// </summary>
        public static T Load<T>(string key, string settingsPath = null)
        {
            return ES3.Load<T>(key, ES3SettingsCache.Get(settingsPath));
        }

        public static bool KeyExists(string key, string settingsPath = null)
        {
            return ES3.KeyExists(key, ES3SettingsCache.Get(settingsPath));
        }

        public static void DeleteSaveData(string key, string settingsPath = null)
        {
            var settings = ES3SettingsCache.Get(settingsPath);
            if (ES3.KeyExists(key, settings))
            {
                ES3.DeleteKey(key, settings);
            }
        }

        /// <summary>
        /// Empties the session's cache; save files and their metadata are left alone.
        /// </summary>
        public static void ResetAllCaches()
        {
            ES3.DeleteFile(ES3SettingsCache.Default);
        }
    }
}
