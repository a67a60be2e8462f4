/*
 * Keeps a name-keyed cache of the GameLevel assets under Resources/GameLevels. The cache is built
 * on first use and rebuilt whenever a cached asset has become a destroyed Unity object. Initialize
 * drops the cache at subsystem registration, so each play session starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Finds the game levels (Resources/GameLevels) by name.
    /// </summary>
    public static class GameLevelGetter
    {
        private const string RESOURCES_PATH = "GameLevels";

        private static Dictionary<string, GameLevel> _levels;

        private static Dictionary<string, GameLevel> Levels
        {
            get
            {
                // Uses Unity's overloaded null check, so an unloaded or destroyed asset also
                // triggers a full reload.
                if (_levels == null || _levels.Values.Any(x => x == null))
                {
                    _levels = new Dictionary<string, GameLevel>();
                    foreach (var level in Resources.LoadAll<GameLevel>(RESOURCES_PATH))
                    {
                        // Keys are asset names. When two assets share a name, the one loaded later
                        // replaces the earlier one without a warning.
                        _levels[level.name] = level;
                    }
                }

                return _levels;
            }
        }

        public static bool IsExists(string gameLevelName) => !string.IsNullOrEmpty(gameLevelName) && Levels.ContainsKey(gameLevelName);

        /// <summary>
        /// Throws when there is no level of that name; check IsExists first.
        /// </summary>
        public static GameLevel Get(string gameLevelName)
        {
            if (!IsExists(gameLevelName))
            {
                throw new ArgumentException($"[GameLevelGetter] There is no game level named '{gameLevelName}'.");
            }

            return Levels[gameLevelName];
        }

        internal static GameLevel FindByScene(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                return null;
            }

            // Returns the first level whose StartupScenes lists the scene. With several matches,
            // dictionary order decides which one is returned.
            return Levels.Values.FirstOrDefault(x => x.StartupScenes != null && x.StartupScenes.Contains(sceneName));
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _levels = null;
        }
    }
}
