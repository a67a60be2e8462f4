// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes by name, built in code by builders the player registers; loads/unloads applied at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action<Scene>> s_Builders = new Dictionary<string, Action<Scene>>();
        static readonly List<string> s_BuildList = new List<string>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<(AsyncOperation op, Action run)> s_Pending = new List<(AsyncOperation, Action)>();
        static SceneData s_Active, s_Building, s_DontDestroy;
        static int s_NextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() => Reset();

        public static void RegisterSceneBuilder(string name, Action<Scene> build)
        {
            s_Builders[name] = build;
            if (!s_BuildList.Contains(name)) s_BuildList.Add(name);
        }
        public static void RegisterScene(string name) { if (!s_BuildList.Contains(name)) s_BuildList.Add(name); }

        internal static void Reset()
        {
            s_Loaded.Clear(); s_Pending.Clear();
            s_DontDestroy = new SceneData { m_Name = "DontDestroyOnLoad", m_Handle = --s_NextHandle, m_Loaded = true };
            s_Active = NewData("Untitled"); s_Active.m_Loaded = true; s_Loaded.Add(s_Active);
            s_Building = null;
        }
        static SceneData NewData(string name)
        {
            var path = name.Contains("/") ? name : "Assets/Scenes/" + name + ".unity";
            var shortName = System.IO.Path.GetFileNameWithoutExtension(name);
            return new SceneData { m_Name = shortName, m_Path = path, m_Handle = --s_NextHandle, m_BuildIndex = s_BuildList.IndexOf(shortName) };
        }

        internal static SceneData DontDestroyOnLoadScene => s_DontDestroy;
        internal static SceneData SceneForNewObjects => s_Building ?? s_Active;
        internal static IEnumerable<SceneData> AllLoaded(bool includeDontDestroy = true)
        {
            foreach (var s in s_Loaded.ToArray()) if (s.m_Loaded) yield return s;
            if (includeDontDestroy) yield return s_DontDestroy;
        }

        public static int sceneCount => s_Loaded.Count;
        public static int loadedSceneCount => s_Loaded.Count(s => s.m_Loaded);
        public static int sceneCountInBuildSettings => s_BuildList.Count;
        public static Scene GetActiveScene() => new Scene(s_Active);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.m_Loaded || !s_Loaded.Contains(scene.m_Data)) return false;
            var old = s_Active; s_Active = scene.m_Data;
            if (old != s_Active) activeSceneChanged?.Invoke(new Scene(old), scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(s_Loaded.FirstOrDefault(s => s.m_Name == name || s.m_Path == name));
        public static Scene GetSceneByPath(string scenePath) => new Scene(s_Loaded.FirstOrDefault(s => s.m_Path == scenePath));
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(s_Loaded.FirstOrDefault(s => s.m_BuildIndex == buildIndex && buildIndex >= 0));
        public static Scene CreateScene(string sceneName) => CreateScene(sceneName, default);
        /// <summary>
        /// The parameters, and so any local physics mode, are ignored here, unlike Unity, which can
        /// give the new scene its own physics scene.
        /// </summary>
        public static Scene CreateScene(string sceneName, CreateSceneParameters parameters)
        {
            var d = NewData(sceneName); d.m_Loaded = true; s_Loaded.Add(d);
            return new Scene(d);
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (go != null && scene.m_Data != null) go.MoveToScene(scene.m_Data); }

        internal static string PathOf(int buildIndex) => buildIndex >= 0 && buildIndex < s_BuildList.Count ? "Assets/Scenes/" + s_BuildList[buildIndex] + ".unity" : "";
        internal static int IndexOf(string scenePath) => s_BuildList.IndexOf(System.IO.Path.GetFileNameWithoutExtension(scenePath ?? ""));
        static string NameOf(int buildIndex) => buildIndex >= 0 && buildIndex < s_BuildList.Count ? s_BuildList[buildIndex] : "Scene" + buildIndex;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        /// <summary>
        /// Returns an invalid default scene here, unlike Unity, which returns a handle to the scene
        /// being loaded.
        /// </summary>
        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters) { LoadScene(sceneName, parameters.loadSceneMode); return default; }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) => LoadSceneAsync(sceneName, parameters.loadSceneMode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            var d = NewData(sceneName);
            s_Loaded.Add(d);
            Queue(op, () => DoLoad(d, sceneName, mode));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        /// <summary>
        /// The options are dropped, so UnloadAllEmbeddedSceneObjects has no effect here, unlike
        /// Unity.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) => UnloadSceneAsync(sceneName);
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) => UnloadSceneAsync(scene);
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.m_Data == null || !s_Loaded.Contains(scene.m_Data)) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            var d = scene.m_Data;
            Queue(op, () => { if (d.m_Loaded) DoUnload(d); else s_Loaded.Remove(d); });
            return op;
        }
        [Obsolete] public static bool UnloadScene(string sceneName) { var s = GetSceneByName(sceneName); if (!s.IsValid()) return false; DoUnload(s.m_Data); return true; }
        [Obsolete] public static bool UnloadScene(Scene scene) { if (!scene.IsValid()) return false; DoUnload(scene.m_Data); return true; }

        static void Queue(AsyncOperation op, Action run) { op.progress = 0f; s_Pending.Add((op, run)); }

        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                var (op, run) = s_Pending[0];
                if (!op.allowSceneActivation) { op.progress = 0.9f; return; }
                s_Pending.RemoveAt(0);
                run();
                op.Complete();
            }
        }

        static void DoLoad(SceneData d, string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) foreach (var s in s_Loaded.ToArray()) if (s.m_Loaded) DoUnload(s, true);
            var scene = new Scene(d);
            s_Builders.TryGetValue(d.m_Name, out var build);
            // A name with no registered builder still loads, as an empty scene, whereas Unity logs
            // an error for a scene missing from the build settings.
            if (build == null) s_Builders.TryGetValue(sceneName, out build);
            var prev = s_Building; s_Building = d;
            PlayerLoopRunner.BeginBuild();
            try { build?.Invoke(scene); }
            catch (Exception e) { PlayerLoopRunner.Report(e); }
            finally { s_Building = prev; d.m_Loaded = true; }
            if (mode == LoadSceneMode.Single) { var old = s_Active; s_Active = d; Time.levelLoadTime = Time.time; activeSceneChanged?.Invoke(new Scene(old), scene); }
            PlayerLoopRunner.EndBuild();
            sceneLoaded?.Invoke(scene, mode);
        }

        static void DoUnload(SceneData d, bool forSingleLoad = false)
        {
            if (!s_Loaded.Contains(d)) return;
            foreach (var r in d.m_Roots.ToArray()) if (Object.IsAlive(r)) r.DestroyNow();
            d.m_Roots.Clear();
            d.m_Loaded = false;
            s_Loaded.Remove(d);
            sceneUnloaded?.Invoke(new Scene(d));
            // Unloading the last loaded scene is allowed here and makes a new Untitled scene
            // active, whereas Unity refuses to unload the last loaded scene.
            if (s_Active == d && !forSingleLoad)
            {
                var next = s_Loaded.FirstOrDefault(x => x.m_Loaded);
                if (next == null) { next = NewData("Untitled"); next.m_Loaded = true; s_Loaded.Add(next); }
                s_Active = next;
                activeSceneChanged?.Invoke(new Scene(d), new Scene(next));
            }
        }
    }
}
