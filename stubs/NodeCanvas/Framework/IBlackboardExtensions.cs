// Stand-in for NodeCanvas.Framework.IBlackboardExtensions (NodeCanvas): add, find, read and write blackboard variables.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NodeCanvas.Framework
{
    /// <summary>
    /// Lookups by name or ID walk the parent chain, nearest blackboard first, while GetVariables
    /// and RemoveVariable touch only the given blackboard. AddVariable replaces a same-named
    /// variable of another type. The value helpers log an error and give default or null for a
    /// missing name.
    /// </summary>
    public static class IBlackboardExtensions
    {
        public static Variable AddVariable(this IBlackboard blackboard, string varName, Type type)
        {
            if (blackboard.variables.TryGetValue(varName, out var existing) && existing.varType == type) return existing;
            var variable = (Variable)Activator.CreateInstance(typeof(Variable<>).MakeGenericType(type));
            variable.name = varName;
            blackboard.variables[varName] = variable;
            return variable;
        }

        public static Variable<T> AddVariable<T>(this IBlackboard blackboard, string varName, T value = default)
        {
            var variable = (Variable<T>)blackboard.AddVariable(varName, typeof(T));
            variable.value = value;
            return variable;
        }

        public static bool RemoveVariable(this IBlackboard blackboard, string varName) => blackboard.variables.Remove(varName);

        public static Variable GetVariable(this IBlackboard blackboard, string varName, Type ofType = null)
        {
            for (var bb = blackboard; bb != null && varName != null; bb = bb.parent)
            {
                if (bb.variables.TryGetValue(varName, out var v) && (ofType == null || ofType.IsAssignableFrom(v.varType))) return v;
            }
            return null;
        }

        public static Variable<T> GetVariable<T>(this IBlackboard blackboard, string varName) => blackboard.GetVariable(varName, typeof(T)) as Variable<T>;

        public static Variable GetVariableByID(this IBlackboard blackboard, string ID)
        {
            for (var bb = blackboard; bb != null; bb = bb.parent)
            {
                var v = bb.variables.Values.FirstOrDefault(x => x.ID == ID);
                if (v != null) return v;
            }
            return null;
        }

        public static T GetVariableValue<T>(this IBlackboard blackboard, string varName)
        {
            var v = blackboard.GetVariable(varName);
            if (v == null)
            {
                Debug.LogError($"[NodeCanvas] No variable '{varName}' on the blackboard.");
                return default;
            }
            return v.value is T t ? t : default;
        }

        public static Variable SetVariableValue(this IBlackboard blackboard, string varName, object value)
        {
            var v = blackboard.GetVariable(varName);
            if (v == null)
            {
                Debug.LogError($"[NodeCanvas] No variable '{varName}' on the blackboard to set.");
                return null;
            }
            v.value = value;
            return v;
        }

        public static Variable[] GetVariables(this IBlackboard blackboard, Type ofType = null)
        {
            return blackboard.variables.Values.Where(v => ofType == null || ofType.IsAssignableFrom(v.varType)).ToArray();
        }
    }
}
