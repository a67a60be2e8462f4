using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Every level's SceneInfo, loaded from Resources/GlobalSceneInfoContainer, and the routes between levels
    /// through their gates.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/GlobalSceneInfoContainer")]
    public class GlobalSceneInfoContainer : ScriptableObject
    {
        private const string RESOURCE_PATH = "GlobalSceneInfoContainer";

        [SerializeField] private List<SceneInfo> _sceneInfos = new List<SceneInfo>();

        private static GlobalSceneInfoContainer _instance;

        private static GlobalSceneInfoContainer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<GlobalSceneInfoContainer>(RESOURCE_PATH);
                    if (_instance == null)
                        Debug.LogError($"[{nameof(GlobalSceneInfoContainer)}] Resources/{RESOURCE_PATH} 에셋이 없습니다.");
                }

                return _instance;
            }
        }

        public static IReadOnlyList<SceneInfo> SceneInfos =>
            Instance != null ? Instance._sceneInfos : (IReadOnlyList<SceneInfo>)new List<SceneInfo>();

        public static SceneInfo GetSceneInfo(string sceneName)
        {
            string mainSceneName = GameLevel.GetMainSceneName(sceneName);
            return SceneInfos.FirstOrDefault(x => x != null && x.Name == mainSceneName);
        }

        /// <summary>
        /// The shortest route (fewest gates) from one level to another: the start level on top, the goal level at the
        /// bottom. A route to the start level itself holds only that level. Null when either level is unknown or no
        /// route exists.
        /// </summary>
        public static Stack<SceneInfo> GetScenePath(string startSceneName, string goalSceneName)
        {
            if (string.IsNullOrEmpty(startSceneName) || string.IsNullOrEmpty(goalSceneName))
                return null;

            var start = GetSceneInfo(startSceneName);
            var goal = GetSceneInfo(goalSceneName);
            if (start == null || goal == null)
                return null;

            var previous = new Dictionary<SceneInfo, SceneInfo> { { start, null } };
            var queue = new Queue<SceneInfo>();
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                if (current == goal)
                    break;

                foreach (var gate in current.Gates)
                {
                    if (gate == null)
                        continue;

                    var next = GetSceneInfo(gate.ConnectedSceneName);
                    if (next == null || previous.ContainsKey(next))
                        continue;

                    previous[next] = current;
                    queue.Enqueue(next);
                }
            }

            if (!previous.ContainsKey(goal))
                return null;

            var path = new Stack<SceneInfo>();
            for (var node = goal; node != null; node = previous[node])
                path.Push(node);

            return path;
        }
    }
}
