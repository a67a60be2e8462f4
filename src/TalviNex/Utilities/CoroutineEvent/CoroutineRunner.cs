/*
 * Keeps one persistent MonoBehaviour host and turns a set of listener functions plus their
 * arguments into a single waitable step. Each StartCoroutines overload calls every function with
 * the given arguments and collects the returned iterators. It then yields a WaitAll built from
 * those iterators and the shared instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.Utilities.CoroutineEvent
{
    public class CoroutineRunner : MonoBehaviour
    {
        /// <summary>
        /// Created on first access. Unity's overloaded == treats a destroyed component as null, so
        /// a destroyed runner is replaced the next time it is accessed.
        /// </summary>
        private static CoroutineRunner _instance;

        public static CoroutineRunner Instance
        {
            get 
            {
                if (_instance == null)
                {
                    _instance = new GameObject("CoroutineRunner").AddComponent<CoroutineRunner>();
                    // Keeps the host object from being destroyed when a new scene loads.
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }
    
        // 반복자를 실행시킬 코루틴 Wrapper 코루틴
        public static IEnumerator StartCoroutines(IEnumerable<System.Func<IEnumerator>> coroutineFunctions)
        {
            // Null or empty input ends the wrapper immediately without touching Instance, so no
            // host object is created.
            if(coroutineFunctions == null || coroutineFunctions.Any() == false)
                yield break;
            
            // ToArray calls every function right away, in sequence order, so all iterators exist
            // before WaitAll receives them. For example, three listeners produce a three-element
            // array.
            var coroutineIterators = coroutineFunctions.Select(x => x.Invoke()).ToArray();
        
            yield return new WaitAll(Instance, enumerators: coroutineIterators);
        }

        public static IEnumerator StartCoroutines<T>(IEnumerable<System.Func<T, IEnumerator>> coroutineFunctions, T arg)
        { 
            if(coroutineFunctions == null || coroutineFunctions.Any() == false)
                yield break;
            
            var coroutineIterators = coroutineFunctions.Select(x => x.Invoke(arg)).ToArray();
        
            yield return new WaitAll(Instance, enumerators: coroutineIterators);
        }
    
        public static IEnumerator StartCoroutines<T1, T2>(IEnumerable<System.Func<T1, T2, IEnumerator>> coroutineFunctions, T1 arg1, T2 arg2)
        { 
            if(coroutineFunctions == null || coroutineFunctions.Any() == false)
                yield break;
            
            var coroutineIterators = coroutineFunctions.Select(x => x.Invoke(arg1, arg2)).ToArray();
        
            yield return new WaitAll(Instance, enumerators: coroutineIterators);
        }
    
        public static IEnumerator StartCoroutines<T1, T2, T3>(IEnumerable<System.Func<T1, T2, T3, IEnumerator>> coroutineFunctions, T1 arg1, T2 arg2, T3 arg3)
        { 
            if(coroutineFunctions == null || coroutineFunctions.Any() == false)
                yield break;
            
            var coroutineIterators = coroutineFunctions.Select(x => x.Invoke(arg1, arg2, arg3)).ToArray();
        
            yield return new WaitAll(Instance, enumerators: coroutineIterators);
        }
    }
}
