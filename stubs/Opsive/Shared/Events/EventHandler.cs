// Stand-in for Opsive.Shared.Events.EventHandler (Opsive shared): named events, global or per target object.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Opsive.Shared.Events
{
    public static class EventHandler
    {
        private static readonly object s_Global = new object();
        private static readonly Dictionary<object, Dictionary<string, List<Delegate>>> s_Events = new Dictionary<object, Dictionary<string, List<Delegate>>>();

        private static void Register(object target, string name, Delegate handler)
        {
            if (handler == null) return;
            target ??= s_Global;
            if (!s_Events.TryGetValue(target, out var byName)) s_Events[target] = byName = new Dictionary<string, List<Delegate>>();
            if (!byName.TryGetValue(name, out var list)) byName[name] = list = new List<Delegate>();
            list.Add(handler);
        }

        private static void Unregister(object target, string name, Delegate handler)
        {
            target ??= s_Global;
            if (!s_Events.TryGetValue(target, out var byName) || !byName.TryGetValue(name, out var list)) return;
            var i = list.LastIndexOf(handler);
            if (i >= 0) list.RemoveAt(i);
        }

        private static void Execute(object target, string name, params object[] args)
        {
            target ??= s_Global;
            if (!s_Events.TryGetValue(target, out var byName) || !byName.TryGetValue(name, out var list)) return;
            foreach (var d in list.ToArray()) {
                if (d is Action a) { if (args.Length == 0) a(); continue; }
                if (d.GetType().GetMethod("Invoke").GetParameters().Length != args.Length) continue;
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        public static void ClearAll() => s_Events.Clear();

        public static void RegisterEvent(string name, Action handler) => Register(null, name, handler);
        public static void RegisterEvent<T1>(string name, Action<T1> handler) => Register(null, name, handler);
        public static void RegisterEvent<T1, T2>(string name, Action<T1, T2> handler) => Register(null, name, handler);
        public static void RegisterEvent<T1, T2, T3>(string name, Action<T1, T2, T3> handler) => Register(null, name, handler);
        public static void RegisterEvent<T1, T2, T3, T4>(string name, Action<T1, T2, T3, T4> handler) => Register(null, name, handler);
        public static void RegisterEvent(object target, string name, Action handler) => Register(target, name, handler);
        public static void RegisterEvent<T1>(object target, string name, Action<T1> handler) => Register(target, name, handler);
        public static void RegisterEvent<T1, T2>(object target, string name, Action<T1, T2> handler) => Register(target, name, handler);
        public static void RegisterEvent<T1, T2, T3>(object target, string name, Action<T1, T2, T3> handler) => Register(target, name, handler);
        public static void RegisterEvent<T1, T2, T3, T4>(object target, string name, Action<T1, T2, T3, T4> handler) => Register(target, name, handler);

        public static void UnregisterEvent(string name, Action handler) => Unregister(null, name, handler);
        public static void UnregisterEvent<T1>(string name, Action<T1> handler) => Unregister(null, name, handler);
        public static void UnregisterEvent<T1, T2>(string name, Action<T1, T2> handler) => Unregister(null, name, handler);
        public static void UnregisterEvent<T1, T2, T3>(string name, Action<T1, T2, T3> handler) => Unregister(null, name, handler);
        public static void UnregisterEvent<T1, T2, T3, T4>(string name, Action<T1, T2, T3, T4> handler) => Unregister(null, name, handler);
        public static void UnregisterEvent(object target, string name, Action handler) => Unregister(target, name, handler);
        public static void UnregisterEvent<T1>(object target, string name, Action<T1> handler) => Unregister(target, name, handler);
        public static void UnregisterEvent<T1, T2>(object target, string name, Action<T1, T2> handler) => Unregister(target, name, handler);
        public static void UnregisterEvent<T1, T2, T3>(object target, string name, Action<T1, T2, T3> handler) => Unregister(target, name, handler);
        public static void UnregisterEvent<T1, T2, T3, T4>(object target, string name, Action<T1, T2, T3, T4> handler) => Unregister(target, name, handler);

        public static void ExecuteEvent(string name) => Execute(null, name);
        public static void ExecuteEvent<T1>(string name, T1 a1) => Execute(null, name, a1);
        public static void ExecuteEvent<T1, T2>(string name, T1 a1, T2 a2) => Execute(null, name, a1, a2);
        public static void ExecuteEvent<T1, T2, T3>(string name, T1 a1, T2 a2, T3 a3) => Execute(null, name, a1, a2, a3);
        public static void ExecuteEvent<T1, T2, T3, T4>(string name, T1 a1, T2 a2, T3 a3, T4 a4) => Execute(null, name, a1, a2, a3, a4);
        public static void ExecuteEvent(object target, string name) => Execute(target, name);
        public static void ExecuteEvent<T1>(object target, string name, T1 a1) => Execute(target, name, a1);
        public static void ExecuteEvent<T1, T2>(object target, string name, T1 a1, T2 a2) => Execute(target, name, a1, a2);
        public static void ExecuteEvent<T1, T2, T3>(object target, string name, T1 a1, T2 a2, T3 a3) => Execute(target, name, a1, a2, a3);
        public static void ExecuteEvent<T1, T2, T3, T4>(object target, string name, T1 a1, T2 a2, T3 a3, T4 a4) => Execute(target, name, a1, a2, a3, a4);
    }
}
