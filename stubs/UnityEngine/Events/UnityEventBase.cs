// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): runtime listeners plus "persistent" calls (target + method name, remapped by Instantiate).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Every UnityEvent subclass funnels into AddCall, RemoveCall and InvokeAll here; RemoveCall
    /// drops every equal delegate, not just the first.
    /// </summary>
    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }
    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    [Serializable]
    public abstract class UnityEventBase : ISerializationCallbackReceiver
    {
        internal sealed class PersistentCall { public Object Target; public string Method; public object Argument; public bool HasArgument; public UnityEventCallState State = UnityEventCallState.RuntimeOnly; }
        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        internal List<Delegate> m_Calls = new List<Delegate>();

        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].Target;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].Method;
        public void SetPersistentListenerState(int index, UnityEventCallState state) => m_PersistentCalls[index].State = state;
        public UnityEventCallState GetPersistentListenerState(int index) => m_PersistentCalls[index].State;
        public void RemoveAllListeners() => m_Calls.Clear();
        public void AddPersistentListener(Object target, string methodName) => m_PersistentCalls.Add(new PersistentCall { Target = target, Method = methodName });
        public void AddPersistentListener(Object target, string methodName, object argument) => m_PersistentCalls.Add(new PersistentCall { Target = target, Method = methodName, Argument = argument, HasArgument = true });
        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes) => obj.GetType().GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argumentTypes, null);

        protected void AddCall(Delegate d) { if (d != null) m_Calls.Add(d); }
        protected void RemoveCall(Delegate d) { for (int i = m_Calls.Count - 1; i >= 0; i--) if (Equals(m_Calls[i], d)) { m_Calls.RemoveAt(i); } }

        /// <summary>
        /// Persistent calls are looked up by name on every invoke: a method whose parameter count
        /// matches the arguments, else a parameterless one, else a same-named property set from a
        /// single argument; a stored argument replaces the event's, and Off or destroyed targets
        /// are skipped.
        /// </summary>
        protected void InvokeAll(object[] args)
        {
            foreach (var p in m_PersistentCalls.ToArray())
            {
                if (p.State == UnityEventCallState.Off || !p.Target) continue;
                var ms = p.Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == p.Method).ToArray();
                var callArgs = p.HasArgument ? new[] { p.Argument } : args;
                var mi = ms.FirstOrDefault(m => m.GetParameters().Length == callArgs.Length) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (mi == null) { var pr = p.Target.GetType().GetProperty(p.Method); if (pr != null && callArgs.Length == 1) pr.SetValue(p.Target, callArgs[0]); continue; }
                Unwrap(() => mi.Invoke(p.Target, mi.GetParameters().Length == 0 ? null : callArgs));
            }
            foreach (var d in m_Calls.ToArray()) Unwrap(() => d.DynamicInvoke(args));
        }
        static void Unwrap(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.m_Calls = new List<Delegate>();
            c.m_PersistentCalls = m_PersistentCalls.Select(p => new PersistentCall { Target = remap(p.Target), Method = p.Method, Argument = p.Argument is Object o ? remap(o) : p.Argument, HasArgument = p.HasArgument, State = p.State }).ToList();
            return c;
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        void ISerializationCallbackReceiver.OnAfterDeserialize() { }
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }
}
