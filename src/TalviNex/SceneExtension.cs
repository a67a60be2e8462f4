using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// Scene queries: whether it is loaded, and its "Root" object that holds what is spawned into it.
    /// </summary>
    public static class SceneExtension
    {
        public static bool IsLoaded(this Scene scene) => scene.IsValid() && scene.isLoaded;

        public static GameObject GetRoot(this Scene scene) => Utility.Utility.FindGameObjectInScene("Root", scene);
    }
}
