/*
 * Provides coroutine-based events taking zero to three arguments. Listeners are functions that
 * return IEnumerator and are kept in a list created on first use. Invoke hands that list and its
 * arguments to CoroutineRunner.StartCoroutines, which calls each listener and yields one WaitAll
 * over the resulting iterators. Invoke itself returns an iterator, so no listener is called until
 * the caller runs it, for example with yield return inside another coroutine or through
 * StartCoroutine. The + and - operators change the event in place and return the same instance, so
 * e += f registers f on e.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Utilities.CoroutineEvent
{
    public class CoroutineEvent
    {
        /// <summary>
        /// Stays null until the first AddListener. Duplicates are allowed, so a function added
        /// twice is called twice on every Invoke.
        /// </summary>
        private List<System.Func<IEnumerator>> _callbackFunctions;
    
        public void AddListener(System.Func<IEnumerator> coroutine)
        {
            _callbackFunctions ??= new List<System.Func<IEnumerator>>();
            _callbackFunctions.Add(coroutine);
        }

        /// <summary>
        /// Matching uses delegate equality, meaning the same method and target, so a fresh lambda
        /// with an identical body will not match a registered one. List.Remove drops only the first
        /// match, so if f was added twice and removed once, it still runs once.
        /// </summary>
        public void RemoveListener(System.Func<IEnumerator> coroutine)
        {
            // Null means no listener was ever added. After Clear the list exists but is empty, so
            // removing a listener then logs the second warning instead of this one.
            if (_callbackFunctions == null)
            {
                Debug.LogWarning("[코루틴 이벤트] 아직 등록된 이벤트가 없습니다.");
                return;   
            }
        
            if (_callbackFunctions.Contains(coroutine))
            {
                _callbackFunctions.Remove(coroutine);
            }
            else
            {
                Debug.LogWarning("[코루틴 이벤트] 제거 하고자 하는 코루틴이 이벤트에 등록되어 있지 않습니다.");
            }
        }

        /// <summary>
        /// With no listeners the list is null or empty, and StartCoroutines finishes at once. The
        /// list is only read when this iterator first advances, so listeners added between calling
        /// Invoke and running its result are still included.
        /// </summary>
        public IEnumerator Invoke()
        {
            yield return CoroutineRunner.StartCoroutines(_callbackFunctions);
        }

        /// <summary>
        /// Empties the list but keeps it allocated. If no listener was ever added, this does
        /// nothing.
        /// </summary>
        public void Clear()
        {
            _callbackFunctions?.Clear();
        }

        /// <summary>
        /// Returns the same instance after adding, so e += f leaves e referring to the same event.
        /// If e is null, this throws NullReferenceException.
        /// </summary>
        public static CoroutineEvent operator +(CoroutineEvent coroutineEvent, System.Func<IEnumerator> callback)
        {
            coroutineEvent.AddListener(callback);
            return coroutineEvent;
        }
    
        /// <summary>
        /// Works like +: it changes the event and returns the same instance. Removing a callback
        /// that was never registered only logs a warning.
        /// </summary>
        public static CoroutineEvent operator -(CoroutineEvent coroutineEvent, System.Func<IEnumerator> callback)
        {
            coroutineEvent.RemoveListener(callback);
            return coroutineEvent;
        }
    }

    /// <summary>
    /// Follows the same rules as the non-generic event, except that arg is passed to every
    /// listener.
    /// </summary>
    public class CoroutineEvent<T>
    {
        private List<System.Func<T, IEnumerator>> _callbackFunctions;
    
        public void AddListener(System.Func<T, IEnumerator> coroutine)
        {
            _callbackFunctions ??= new List<System.Func<T, IEnumerator>>();
            _callbackFunctions.Add(coroutine);
        }

        public void RemoveListener(System.Func<T, IEnumerator> coroutine)
        {
            if (_callbackFunctions == null)
            {
                Debug.LogWarning("[코루틴 이벤트] 아직 등록된 이벤트가 없습니다.");
                return;   
            }
        
            if (_callbackFunctions.Contains(coroutine))
            {
                _callbackFunctions.Remove(coroutine);
            }
            else
            {
                Debug.LogWarning("[코루틴 이벤트] 제거 하고자 하는 코루틴이 이벤트에 등록되어 있지 않습니다.");
            }
        }

        /// <summary>
        /// arg is passed unchanged to each listener, in registration order, when the runner builds
        /// their iterators.
        /// </summary>
        public IEnumerator Invoke(T arg)
        {
            yield return CoroutineRunner.StartCoroutines(_callbackFunctions, arg);
        }
    
        public static CoroutineEvent<T> operator +(CoroutineEvent<T> coroutineEvent, System.Func<T, IEnumerator> callback)
        {
            coroutineEvent.AddListener(callback);
            return coroutineEvent;
        }
    
        public static CoroutineEvent<T> operator -(CoroutineEvent<T> coroutineEvent, System.Func<T, IEnumerator> callback)
        {
            coroutineEvent.RemoveListener(callback);
            return coroutineEvent;
        }
    }
    
    /// <summary>
    /// Two-argument variant, in which both arguments are passed to every listener.
    /// </summary>
    public class CoroutineEvent<T1, T2>
    {
        private List<System.Func<T1, T2, IEnumerator>> _callbackFunctions;
    
        public void AddListener(System.Func<T1, T2, IEnumerator> coroutine)
        {
            _callbackFunctions ??= new List<System.Func<T1, T2, IEnumerator>>();
            _callbackFunctions.Add(coroutine);
        }

        public void RemoveListener(System.Func<T1, T2, IEnumerator> coroutine)
        {
            if (_callbackFunctions == null)
            {
                Debug.LogWarning("[코루틴 이벤트] 아직 등록된 이벤트가 없습니다.");
                return;   
            }
        
            if (_callbackFunctions.Contains(coroutine))
            {
                _callbackFunctions.Remove(coroutine);
            }
            else
            {
                Debug.LogWarning("[코루틴 이벤트] 제거 하고자 하는 코루틴이 이벤트에 등록되어 있지 않습니다.");
            }
        }

        public IEnumerator Invoke(T1 arg1, T2 arg2)
        {
            yield return CoroutineRunner.StartCoroutines(_callbackFunctions, arg1, arg2);
        }
    
        public static CoroutineEvent<T1, T2> operator +(CoroutineEvent<T1, T2> coroutineEvent, System.Func<T1, T2, IEnumerator> callback)
        {
            coroutineEvent.AddListener(callback);
            return coroutineEvent;
        }
    
        public static CoroutineEvent<T1, T2> operator -(CoroutineEvent<T1, T2> coroutineEvent, System.Func<T1, T2, IEnumerator> callback)
        {
            coroutineEvent.RemoveListener(callback);
            return coroutineEvent;
        }
    }

    /// <summary>
    /// Three-argument variant with the same add, remove and invoke rules.
    /// </summary>
    public class CoroutineEvent<T1, T2, T3>
    {
        private List<System.Func<T1, T2, T3, IEnumerator>> _callbackFunctions;
    
        public void AddListener(System.Func<T1, T2, T3, IEnumerator> coroutine)
        {
            _callbackFunctions ??= new List<System.Func<T1, T2, T3, IEnumerator>>();
            _callbackFunctions.Add(coroutine);
        }

        public void RemoveListener(System.Func<T1, T2, T3, IEnumerator> coroutine)
        {
            if (_callbackFunctions == null)
            {
                Debug.LogWarning("[코루틴 이벤트] 아직 등록된 이벤트가 없습니다.");
                return;   
            }
        
            if (_callbackFunctions.Contains(coroutine))
            {
                _callbackFunctions.Remove(coroutine);
            }
            else
            {
                Debug.LogWarning("[코루틴 이벤트] 제거 하고자 하는 코루틴이 이벤트에 등록되어 있지 않습니다.");
            }
        }

        public IEnumerator Invoke(T1 arg1, T2 arg2, T3 arg3)
        {
            yield return CoroutineRunner.StartCoroutines(_callbackFunctions, arg1, arg2, arg3);
        }
    
        public static CoroutineEvent<T1, T2, T3> operator +(CoroutineEvent<T1, T2, T3> coroutineEvent, System.Func<T1, T2, T3, IEnumerator> callback)
        {
            coroutineEvent.AddListener(callback);
            return coroutineEvent;
        }
    
        public static CoroutineEvent<T1, T2, T3> operator -(CoroutineEvent<T1, T2, T3> coroutineEvent, System.Func<T1, T2, T3, IEnumerator> callback)
        {
            coroutineEvent.RemoveListener(callback);
            return coroutineEvent;
        }
    }
}
