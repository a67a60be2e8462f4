using System;
using System.Reflection;

public static class ReflectionExtension
{
    private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Reads an instance field by name, private ones included, searching the base types too.
    /// </summary>
    public static object GetFieldWithReflection(this object target, string fieldName)
    {
        return FindField(target.GetType(), fieldName).GetValue(target);
    }

    /// <summary>
    /// Writes an instance field by name, private ones included, searching the base types too.
    /// </summary>
    public static void SetFieldWithReflection(this object target, string fieldName, object value)
    {
        FindField(target.GetType(), fieldName).SetValue(target, value);
    }

    /// <summary>
    /// Calls an instance method by name, private ones included, searching the base types too.
    /// </summary>
    public static object InvokeMethodWithReflection(this object target, string methodName, params object[] args)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var method = t.GetMethod(methodName, Flags | BindingFlags.DeclaredOnly);
            if (method != null)
                return method.Invoke(target, args);
        }

        throw new MissingMethodException(target.GetType().FullName, methodName);
    }

    private static FieldInfo FindField(Type type, string fieldName)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var field = t.GetField(fieldName, Flags | BindingFlags.DeclaredOnly);
            if (field != null)
                return field;
        }

        throw new MissingFieldException(type.FullName, fieldName);
    }
}
