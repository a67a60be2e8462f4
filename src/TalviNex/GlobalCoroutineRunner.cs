/*
 * Creates one host object on first use, keeps it across scene loads, and runs coroutines on it for
 * static callers; stopping is skipped when no host exists or the handle is null.
 */
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Runs coroutines for code that has no host of its own, on an object that survives scene
    /// loads.
    /// </summary>
    public static class GlobalCoroutineRunner
    {
        private class Runner : MonoBehaviour
        {
        }

        private static Runner _runner;

        private static Runner Instance
        {
            get
            {
                // Unity's overloaded null check also matches a destroyed runner, so a new host is
                // created in that case.
                if (_runner == null)
                {
                    var gameObject = new GameObject(nameof(GlobalCoroutineRunner));
                    Object.DontDestroyOnLoad(gameObject);
                    _runner = gameObject.AddComponent<Runner>();
                }

                return _runner;
            }
        }

        public static Coroutine StartCoroutine(IEnumerator routine) => Instance.StartCoroutine(routine);

        public static void StopCoroutine(Coroutine coroutine)
        {
            // Reads _runner instead of Instance, so stopping never creates a host.
            if (_runner != null && coroutine != null)
            {
                _runner.StopCoroutine(coroutine);
            }
        }
    }
}
