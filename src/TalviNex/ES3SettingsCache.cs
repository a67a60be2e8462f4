using System.Collections.Generic;

namespace TalviNex
{
    /// <summary>
    /// Easy Save settings of the in-memory save caches, one per cache path. The default cache is
    /// the session being played; others (e.g. "migration") hold a save while it is worked on.
    /// </summary>
    public static class ES3SettingsCache
    {
        private const string DEFAULT_PATH = "SaveFile.es3";

        private static readonly Dictionary<string, ES3Settings> _settings = new Dictionary<string, ES3Settings>();

        public static ES3Settings Default => Get(null);

        public static ES3Settings Get(string path)
        {
            path = string.IsNullOrEmpty(path) ? DEFAULT_PATH : path;
            if (!_settings.TryGetValue(path, out var settings))
            {
                settings = new ES3Settings(path, ES3.Location.Cache);
                _settings.Add(path, settings);
            }

            return settings;
        }
    }
}
