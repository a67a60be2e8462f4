/*
 * Wraps Unity's SceneManager with async load and unload calls that first check by name whether the
 * scene is loaded, pass back the AsyncOperation through an out parameter and log completion from
 * its completed callback. UnloadAllLoadedScenes is a coroutine built on UnloadSceneAsync that
 * removes loaded scenes one at a time, keeping the active scene and any named exceptions.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    public static class SceneLoader
    {
        /// <summary>
        /// Returns false with a null operation when a scene of that name is already valid, so a
        /// repeated call does not load a second copy; the default mode is Additive, so scenes
        /// already open stay loaded.
        /// </summary>
        public static bool LoadSceneAsync(string sceneName, out AsyncOperation loadOperation, LoadSceneMode loadSceneMode = LoadSceneMode.Additive)
        {
            if (SceneManager.GetSceneByName(sceneName).IsValid())
            {
                Debug.Log($"[씬_로드_취소] 씬 '{sceneName}'은 이미 로드 되었습니다. 로드 명령을 무시합니다.");
                loadOperation = null;
                return false;
            }

            Debug.Log($"<color=green>[씬_로드_시작]</color> 씬 '{sceneName}'을 로드 합니다.");
            loadOperation = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
            loadOperation.completed += (operation) =>
            {
                Debug.Log($"<color=green>[씬_로드_성공]</color> 씬 '{sceneName}'이 성공적으로 로드 되었습니다.");
            };
            return true;
        }
        public static bool UnloadSceneAsync(string sceneName, out AsyncOperation unloadOperation)
        {
            if (SceneManager.GetSceneByName(sceneName).IsValid())
            {
                unloadOperation = SceneManager.UnloadSceneAsync(sceneName);
                // A null result means Unity started no unload, so false is returned and the null
                // is passed back.
                if(unloadOperation != null)
                {
                    unloadOperation.completed += (operation) =>
                    {
                        Debug.Log($"<color=green>[씬_언로드_성공]</color> 씬 '{sceneName}'이 성공적으로 언로드 되었습니다.");
                    };
                    return true;
                }
                return false;
            }
            else
            {
                Debug.Log($"<color=red>[씬_언로드_실패]</color> 씬 '{sceneName}'은 이미 언로드 되어있거나 존재하지 않습니다. 언로드 명령을 무시합니다.");
                unloadOperation = null;
                return false;
            }
        }

        public static IEnumerator UnloadAllLoadedScenes(string[] exception = null)
        {
            // Walks indices downward because removing scene i only shifts the scenes above it, so
            // lower indices still point at unvisited scenes.
            for (int i = SceneManager.sceneCount - 1; i >= 0; i--)
            {
                if (exception != null)
                {
                    if(exception.Contains(SceneManager.GetSceneAt(i).name))
                    {
                        continue; 
                    }
                }

                // The active scene is never unloaded here; the match is by name.
                if (!SceneManager.GetSceneAt(i).name.Equals(SceneManager.GetActiveScene().name))
                {
                    UnloadSceneAsync(SceneManager.GetSceneAt(i).name, out var unloadOperation);
                    // Waiting here makes the unloads run one after another instead of overlapping.
                    yield return new WaitUntil(() => unloadOperation.isDone);
                }
            }
        }
    }
}
