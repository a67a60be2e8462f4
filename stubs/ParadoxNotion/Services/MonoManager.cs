// Stand-in for ParadoxNotion.Services.MonoManager (NodeCanvas): the persistent object that runs the tasks' coroutines.
using UnityEngine;

namespace ParadoxNotion.Services
{
    public class MonoManager : MonoBehaviour
    {
        private static MonoManager _current;

        public static MonoManager current
        {
            get
            {
                if (_current == null)
                {
                    var go = new GameObject("_MonoManager");
                    DontDestroyOnLoad(go);
                    _current = go.AddComponent<MonoManager>();
                }
                return _current;
            }
        }
    }
}
