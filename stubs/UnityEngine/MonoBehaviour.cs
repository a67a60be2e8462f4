// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script component; coroutines and Invoke run by PlayerLoopRunner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal bool m_Started;
        internal int m_Order;
        CancellationTokenSource m_DestroyCts;

        public bool useGUILayout { get; set; } = true;
        public bool runInEditMode { get; set; }
        public CancellationToken destroyCancellationToken => (m_DestroyCts ??= new CancellationTokenSource()).Token;
        internal void CancelDestroyToken() { m_DestroyCts?.Cancel(); }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            PlayerLoopRunner.s_Coroutines.Add(co);
            co.Step(PlayerLoopRunner.Phase.Immediate);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        /// <summary>
        /// Unity throws NullReferenceException for a null or empty methodName; this stub has no
        /// such check.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            var co = StartCoroutine(e);
            if (co != null) co.m_MethodName = methodName;
            return co;
        }
        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        /// <summary>
        /// A null routine stops nothing here, while Unity throws NullReferenceException.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop(); }
        /// <summary>
        /// A null routine is ignored here without error, while Unity throws NullReferenceException.
        /// </summary>
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => PlayerLoopRunner.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoopRunner.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => PlayerLoopRunner.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => PlayerLoopRunner.CancelInvoke(this, methodName);
        public bool IsInvoking() => PlayerLoopRunner.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => PlayerLoopRunner.IsInvoking(this, methodName);
    }
}
