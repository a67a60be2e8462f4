using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameplayIngredients;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// Moves an object into a game level: the level it leaves is exited (and its scenes unloaded
    /// when the player leaves), the destination's scenes are loaded, the object is placed, and the
    /// level is entered. Each step raises its event with the main scene of the level concerned.
    /// </summary>
    public class GameLevelTransistor : Manager
    {
        /// <summary>
        /// Scenes that hold the game itself rather than a level; they are never unloaded here.
        /// </summary>
        private static readonly string[] PERSISTENT_SCENES = { "Gameplay", "Storyline", "Tutorial", "Loading", "DontDestroyOnLoad" };

        private static PauseResumeExecuteInfo _pauseResumeExecuteInfo;

        public static event Action<string, GameObject> OnExitGameLevelBegin;
        public static event Action<string, GameObject> OnExitGameLevelCompleted;
        public static event Action<string, GameObject> OnEnterGameLevelBegin;
        public static event Action<string, GameObject> OnEnterGameLevelCompleted;

        /// <summary>
        /// The marker the last transition placed its object at, null for a point.
        /// </summary>
        public static string LastDestinationName { get; private set; }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            OnExitGameLevelBegin = null;
            OnExitGameLevelCompleted = null;
            OnEnterGameLevelBegin = null;
            OnEnterGameLevelCompleted = null;
            LastDestinationName = null;
            _pauseResumeExecuteInfo = new PauseResumeExecuteInfo(nameof(GameLevelTransistor));
        }

        public void StartTransition(GameLevelTransitionData data, out Coroutine coroutine)
        {
            coroutine = StartCoroutine(TransitionCoroutine(data));
        }

        private static IEnumerator TransitionCoroutine(GameLevelTransitionData data)
        {
            var traveler = data.ObjectToTeleport;
            var previousLevel = traveler ? GameLevel.GetMainSceneName(traveler.scene.name) : null;
            var nextLevel = GameLevel.GetMainSceneName(data.MainScene);

            PauseController.Pause(PauseType.Environment, _pauseResumeExecuteInfo);
            if (data.UseTransitionEffect)
            {
                yield return ScreenTransition.FadeOutCoroutine();
            }

            OnExitGameLevelBegin?.Invoke(previousLevel, traveler);
            if (data.UnloadPreviousLevel)
            {
                // The traveler rides out the unload of the level it stands in; the teleport puts it in the next one.
                if (traveler && !traveler.transform.parent) DontDestroyOnLoad(traveler);
                yield return UnloadLevelScenes(data.Scenes ?? new[] { data.MainScene });
            }
            OnExitGameLevelCompleted?.Invoke(previousLevel, traveler);

            OnEnterGameLevelBegin?.Invoke(nextLevel, traveler);
            yield return LoadScenes(data.Scenes ?? new[] { data.MainScene });

            var mainScene = SceneManager.GetSceneByName(data.MainScene);
            if (data.UnloadPreviousLevel && mainScene.IsValid())
            {
                SceneManager.SetActiveScene(mainScene);
            }

            if (traveler)
            {
                Teleporter.Teleport(string.IsNullOrEmpty(data.PositionName)
                    ? new TeleportData(traveler, data.PositionVector, data.MainScene)
                    : new TeleportData(traveler, data.PositionName, null, data.MainScene));
            }
            LastDestinationName = data.PositionName;

            if (data.UseTransitionEffect)
            {
                yield return SceneTransitionEffectHandler.TransitionIn(previousLevel, data.MainScene);
            }

            PauseController.Resume(PauseType.Environment, _pauseResumeExecuteInfo);
            OnEnterGameLevelCompleted?.Invoke(nextLevel, traveler);
            data.OnAfterTransition?.Invoke();
        }

        private static IEnumerator LoadScenes(IEnumerable<string> scenes)
        {
            if (scenes == null)
            {
                yield break;
            }

            foreach (var sceneName in scenes)
            {
                if (SceneManager.GetSceneByName(sceneName).isLoaded)
                {
                    continue;
                }

                if (SceneLoader.LoadSceneAsync(sceneName, out var operation))
                {
                    yield return new WaitUntil(() => operation.isDone);
                }
            }
        }

        /// <summary>
        /// Unloads every level scene that the destination does not keep.
        /// </summary>
        private static IEnumerator UnloadLevelScenes(IEnumerable<string> keep)
        {
            var kept = new HashSet<string>(PERSISTENT_SCENES.Concat(keep.Where(x => x != null)));
            var toUnload = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.isLoaded && !kept.Contains(scene.name))
                {
                    toUnload.Add(scene.name);
                }
            }

            var gameplay = SceneManager.GetSceneByName("Gameplay");
            if (gameplay.IsValid() && gameplay.isLoaded && toUnload.Contains(SceneManager.GetActiveScene().name))
            {
                SceneManager.SetActiveScene(gameplay);
            }

            foreach (var sceneName in toUnload)
            {
                if (SceneLoader.UnloadSceneAsync(sceneName, out var operation))
                {
                    yield return new WaitUntil(() => operation.isDone);
                }
            }
        }
    }
}
