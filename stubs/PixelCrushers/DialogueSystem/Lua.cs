// Stand-in for PixelCrushers.DialogueSystem.Lua (Dialogue System): runs Lua through the MoonSharp package.
using System;
using System.Globalization;
using System.Reflection;
using MoonSharp.Interpreter;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        public struct Result
        {
            public readonly DynValue luaValue;
            public Result(DynValue value) { luaValue = value; }

            public bool HasReturnValue => luaValue != null && !luaValue.IsNil() && luaValue.Type != DataType.Void;
            public bool IsNull => !HasReturnValue;

            public string AsString => HasReturnValue ? luaValue.CastToString() ?? string.Empty : string.Empty;

            public bool AsBool => HasReturnValue && (luaValue.Type == DataType.Boolean ? luaValue.Boolean
                : luaValue.Type == DataType.String ? string.Equals(luaValue.String, "true", StringComparison.OrdinalIgnoreCase)
                : luaValue.Type == DataType.Number && luaValue.Number != 0);

            public float AsFloat => HasReturnValue ? (luaValue.Type == DataType.Number ? (float)luaValue.Number
                : float.TryParse(AsString, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0) : 0;

            public int AsInt => (int)AsFloat;

            public override string ToString() => AsString;
        }

        static Script s_script;

        public static Script environment
        {
            get
            {
                if (s_script == null)
                {
                    NotUnityForMoonSharp();
                    s_script = new Script(CoreModules.Preset_Complete);
                    DialogueLua.InitializeTables(s_script);
                }
                return s_script;
            }
        }

        // MoonSharp takes the UnityEngine stand-in for Unity and would look for Unity's Resources; it is told it runs on plain .NET.
        static bool s_platformSet;
        static void NotUnityForMoonSharp()
        {
            if (s_platformSet) return;
            s_platformSet = true;
            var detector = typeof(Script).Assembly.GetType("MoonSharp.Interpreter.Platforms.PlatformAutoDetector");
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            detector?.GetMethod("AutoDetectPlatformFlags", flags)?.Invoke(null, null);
            detector?.GetProperty("IsRunningOnUnity", flags)?.SetValue(null, false);
        }

        public static void ResetEnvironment()
        {
            s_script = null;
            _ = environment;
        }

        static DynValue Execute(string luaCode, bool debug, bool allowExceptions)
        {
            if (string.IsNullOrEmpty(luaCode)) return DynValue.Nil;
            if (debug) Debug.Log($"Dialogue System: Lua({luaCode})");
            try
            {
                return environment.DoString(luaCode);
            }
            catch (Exception e)
            {
                if (allowExceptions) throw;
                Debug.LogError($"Dialogue System: Lua code '{luaCode}' threw exception '{(e is InterpreterException ie ? ie.DecoratedMessage ?? e.Message : e.Message)}'");
                return DynValue.Nil;
            }
        }

        public static Result Run(string luaCode, bool debug = false, bool allowExceptions = false) =>
            new Result(Execute(luaCode, debug, allowExceptions));

        public static Language.Lua.LuaValue RunRaw(string luaCode, bool debug = false, bool allowExceptions = false)
        {
            var v = Execute(luaCode, debug, allowExceptions);
            return v == null || v.IsNil() || v.Type == DataType.Void ? null : new Language.Lua.LuaValue(v);
        }

        // An empty condition is true.
        public static bool IsTrue(string luaCondition, bool debug = false, bool allowExceptions = false)
        {
            if (string.IsNullOrWhiteSpace(luaCondition)) return true;
            var v = Execute("return " + luaCondition, debug, allowExceptions);
            return v != null && v.CastToBool();
        }

        /// <summary>
        /// Lua numbers are converted here to whatever primitive type each parameter declares,
        /// whereas the Dialogue System's Lua Interpreter hands registered functions doubles, so
        /// such functions there are written with double parameters.
        /// </summary>
        public static void RegisterFunction(string functionName, object target, MethodInfo method)
        {
            if (string.IsNullOrEmpty(functionName) || method == null) return;
            var parameters = method.GetParameters();
            environment.Globals[functionName] = DynValue.NewCallback((ctx, args) =>
            {
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                    values[i] = i < args.Count ? ToClr(args[i], parameters[i].ParameterType)
                        : parameters[i].HasDefaultValue ? parameters[i].DefaultValue : Default(parameters[i].ParameterType);
                object result;
                try { result = method.Invoke(method.IsStatic ? null : target, values); }
                catch (TargetInvocationException e) { throw new ScriptRuntimeException(e.InnerException?.Message ?? e.Message); }
                return method.ReturnType == typeof(void) ? DynValue.Nil : ToLua(result);
            }, functionName);
        }

        public static void UnregisterFunction(string functionName)
        {
            if (s_script != null && !string.IsNullOrEmpty(functionName)) s_script.Globals.Remove(functionName);
        }

        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        internal static object ToClr(DynValue v, Type t)
        {
            if (v == null || v.IsNil()) return Default(t);
            if (t == typeof(DynValue)) return v;
            if (t == typeof(object)) return v.ToObject();
            if (t == typeof(string)) return v.CastToString();
            if (t == typeof(bool)) return v.Type == DataType.Boolean ? v.Boolean : v.CastToBool() && !(v.Type == DataType.String && v.String == "false");
            if (t.IsEnum) return v.Type == DataType.Number ? Enum.ToObject(t, (int)v.Number) : Enum.Parse(t, v.CastToString(), true);
            if (t.IsPrimitive || t == typeof(decimal))
            {
                var n = v.Type == DataType.Number ? v.Number : double.Parse(v.CastToString(), CultureInfo.InvariantCulture);
                return Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
            }
            if (v.Type == DataType.UserData) return v.UserData.Object;
            return v.ToObject(t);
        }

        internal static DynValue ToLua(object value)
        {
            switch (value)
            {
                case null: return DynValue.Nil;
                case DynValue d: return d;
                case string s: return DynValue.NewString(s);
                case bool b: return DynValue.NewBoolean(b);
                case Enum e: return DynValue.NewString(e.ToString());
                case IConvertible c when value.GetType().IsPrimitive || value is decimal:
                    return DynValue.NewNumber(c.ToDouble(CultureInfo.InvariantCulture));
            }
            if (!UserData.IsTypeRegistered(value.GetType())) UserData.RegisterType(value.GetType());
            return DynValue.FromObject(environment, value);
        }
    }
}
