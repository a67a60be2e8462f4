// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0..T3> (Unity engine): invoke listeners. One family, one file.
using System;

namespace UnityEngine.Events
{
    /// <summary>
    /// Invoke calls runtime listeners directly unless a persistent call exists; then InvokeAll runs
    /// the persistent calls first and the runtime listeners after, all by reflection.
    /// </summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke()
        {
            if (m_PersistentCalls.Count > 0) { InvokeAll(Array.Empty<object>()); return; }
            foreach (UnityAction d in m_Calls.ToArray()) d();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0)
        {
            if (m_PersistentCalls.Count > 0) { InvokeAll(new object[] { arg0 }); return; }
            foreach (UnityAction<T0> d in m_Calls.ToArray()) d(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            if (m_PersistentCalls.Count > 0) { InvokeAll(new object[] { arg0, arg1 }); return; }
            foreach (UnityAction<T0, T1> d in m_Calls.ToArray()) d(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            if (m_PersistentCalls.Count > 0) { InvokeAll(new object[] { arg0, arg1, arg2 }); return; }
            foreach (UnityAction<T0, T1, T2> d in m_Calls.ToArray()) d(arg0, arg1, arg2);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            if (m_PersistentCalls.Count > 0) { InvokeAll(new object[] { arg0, arg1, arg2, arg3 }); return; }
            foreach (UnityAction<T0, T1, T2, T3> d in m_Calls.ToArray()) d(arg0, arg1, arg2, arg3);
        }
    }
}
