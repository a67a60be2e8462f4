// Stand-in for Opsive.Shared.Utility.GenericObjectPool (Opsive shared): reuses objects and arrays by type.
using System;
using System.Collections.Generic;

namespace Opsive.Shared.Utility
{
    public static class GenericObjectPool
    {
        private static readonly Dictionary<Type, Stack<object>> s_Pool = new Dictionary<Type, Stack<object>>();

        public static T Get<T>()
        {
            if (s_Pool.TryGetValue(typeof(T), out var stack) && stack.Count > 0) return (T)stack.Pop();
            if (typeof(T).IsArray) return (T)(object)Array.CreateInstance(typeof(T).GetElementType(), 16);
            return Activator.CreateInstance<T>();
        }

        public static void Return<T>(T obj)
        {
            if (obj == null) return;
            if (obj is System.Collections.IList list && !list.IsFixedSize) list.Clear();
            if (!s_Pool.TryGetValue(obj.GetType(), out var stack)) s_Pool[obj.GetType()] = stack = new Stack<object>();
            stack.Push(obj);
        }
    }
}
