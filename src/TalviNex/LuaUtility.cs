/*
 * Reflects over every type in this assembly and collects the methods carrying LuaMethodAttribute,
 * with the name they are exposed under and their description. The name is the attribute's Name, or
 * the method name when that is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace TalviNex
{
    public static class LuaUtility
    {
        /// <summary>
        /// Covers static and instance methods of any access. DeclaredOnly keeps an inherited method
        /// from being listed again under each subclass.
        /// </summary>
        private const BindingFlags METHOD_FLAGS =
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Every method of the game marked [LuaMethod], with the name Lua calls it by and its
        /// description; with <paramref name="log"/> each one is logged.
        /// </summary>
        public static List<(string key, string description, MethodInfo value)> FindAllLuaFunction(bool log)
        {
            var result = new List<(string key, string description, MethodInfo value)>();
            foreach (var type in typeof(LuaUtility).Assembly.GetTypes())
            {
                foreach (var method in type.GetMethods(METHOD_FLAGS))
                {
                    var attribute = method.GetCustomAttribute<LuaMethodAttribute>();
                    if (attribute == null)
                    {
                        continue;
                    }

                    var key = string.IsNullOrEmpty(attribute.Name) ? method.Name : attribute.Name;
                    // The first method found under a name wins. GetTypes and GetMethods give no
                    // fixed order, so which duplicate is kept can vary.
                    if (result.Any(x => x.key == key))
                    {
                        Debug.LogWarning($"[LuaUtility] '{key}' is marked more than once; {type.Name}.{method.Name} is skipped.");
                        continue;
                    }

                    result.Add((key, attribute.Description, method));
                    if (log)
                    {
                        Debug.Log($"[LuaUtility] {key} - {type.Name}.{method.Name}");
                    }
                }
            }

            return result;
        }
    }
}
