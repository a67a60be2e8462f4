// Stand-in for UnityEngine.SceneManagement.SceneUtility (Unity engine): build-list lookups over the scenes the player registered.
namespace UnityEngine.SceneManagement
{
    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) => SceneManager.PathOf(buildIndex);
        public static int GetBuildIndexByScenePath(string scenePath) => SceneManager.IndexOf(scenePath);
    }
}
