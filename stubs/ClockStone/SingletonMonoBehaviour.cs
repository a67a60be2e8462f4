// Stand-in for ClockStone.SingletonMonoBehaviour (ClockStone AudioToolkit): the single instance of a component type, found in the scene or made on first use.
using UnityEngine;

namespace ClockStone
{
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance != null) return _instance;
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }

        public static bool DoesInstanceExist() => _instance != null || FindObjectOfType<T>() != null;
    }
}
