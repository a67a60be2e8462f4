/*
 * Exposes SceneManager load and unload calls as public one-string methods on a component, calling
 * Unity directly without SceneLoader's already-loaded checks or logging, and keeping no returned
 * operation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    public class SceneLoaderCaller : MonoBehaviour
    {
        public void LoadSceneBySingle(string sceneName)
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
        }

        public void LoadSceneAsyncByAdditive(string sceneName)
        {
            SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        }

        public void UnloadSceneAsync(string sceneName)
        {
            SceneManager.UnloadSceneAsync(sceneName);
        }
    }
}
