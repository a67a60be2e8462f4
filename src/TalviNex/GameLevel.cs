using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A place of the world made of scenes loaded together; its first startup scene is its main
    /// scene, and the level's assets are found by their name (GameLevelGetter).
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Game Level")]
    public class GameLevel : ScriptableObject
    {
        [SerializeField] private string[] _startupScenes = Array.Empty<string>();
        [SerializeField] private Sprite _icon;
        [SerializeField] private Sprite _unknownIcon;

        public string[] StartupScenes => _startupScenes;

        public string MainScene => _startupScenes != null && _startupScenes.Length > 0 ? _startupScenes[0] : name;

        public Sprite Icon => _icon;

        /// <summary>
        /// Shown for the level while the way to it is still locked.
        /// </summary>
        public Sprite UnknownIcon => _unknownIcon;

        /// <summary>
        /// The main scene of the level a scene belongs to; a scene of no level is its own main
        /// scene.
        /// </summary>
        public static string GetMainSceneName(string sceneName)
        {
            var level = GameLevelGetter.FindByScene(sceneName);
            return level ? level.MainScene : sceneName;
        }

        public static bool IsSameGameLevel(string sceneName, string otherSceneName)
        {
            return GetMainSceneName(sceneName) == GetMainSceneName(otherSceneName);
        }
    }
}
