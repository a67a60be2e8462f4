using System;
using System.Collections;
using GameplayIngredients;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// Moves the player or an NPC into a scene by name, through the game level transition (the
    /// scene's level is loaded when it has one). The player's moves show the screen transition.
    /// </summary>
    public static class SceneTransistor
    {
        public enum TransitMode
        {
            Player,
            NPC,
        }

        /// <summary>
        /// Raised with the scene the player arrived in.
        /// </summary>
        public static event Action<Scene> OnAfterPlayerTransitScene;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            OnAfterPlayerTransitScene = null;
        }

        public static IEnumerator StartTransitRoutine(TransitMode mode, GameObject target, string sceneName, Vector3 position)
        {
            return Transit(mode, target, sceneName, scenes => new GameLevelTransitionData(scenes, sceneName, target, position, mode == TransitMode.Player));
        }

        /// <summary>
        /// Lands the target on the marker named <paramref name="positionTag"/> in the scene.
        /// </summary>
        public static IEnumerator TeleportObject(TransitMode mode, GameObject target, string sceneName, string positionTag)
        {
            return Transit(mode, target, sceneName, scenes => new GameLevelTransitionData(scenes, sceneName, target, positionTag, mode == TransitMode.Player));
        }

        private static IEnumerator Transit(TransitMode mode, GameObject target, string sceneName, Func<string[], GameLevelTransitionData> makeData)
        {
            if (!target || string.IsNullOrEmpty(sceneName))
            {
                yield break;
            }

            var levelScenes = GameLevelGetter.IsExists(GameLevel.GetMainSceneName(sceneName))
                ? GameLevelGetter.Get(GameLevel.GetMainSceneName(sceneName)).StartupScenes
                : new[] { sceneName };
            Manager.Get<GameLevelTransistor>().StartTransition(makeData(levelScenes), out var coroutine);
            yield return coroutine;

            if (mode == TransitMode.Player)
            {
                OnAfterPlayerTransitScene?.Invoke(SceneManager.GetSceneByName(sceneName));
            }
        }

        public static IEnumerator TeleportObject(TransitMode mode, GameObject target, string sceneName, Vector2 position)
        {
            yield return StartTransitRoutine(mode, target, sceneName, position);
        }
    }
}
