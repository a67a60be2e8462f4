/*
 * Holds nullable-annotation flags for a class, event, field, generic parameter, parameter,
 * property or return value, stored as a byte array, with at most one instance per target.
 */
#pragma warning disable

namespace System.Runtime.CompilerServices
{
    [global::System.AttributeUsage (
        global::System.AttributeTargets.Class
        | global::System.AttributeTargets.Event
        | global::System.AttributeTargets.Field
        | global::System.AttributeTargets.GenericParameter
        | global::System.AttributeTargets.Parameter
        | global::System.AttributeTargets.Property
        | global::System.AttributeTargets.ReturnValue,

        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableAttribute : global::System.Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute (byte a)
        {
            // The single-byte form wraps its value in a one-element array, so both constructors
            // expose flags through the same array field.
            NullableFlags = new[] { a };
        }

        public NullableAttribute (byte[] a)
        {
            // The array is stored by reference, not copied, so later changes by the caller show
            // through NullableFlags.
            NullableFlags = a;
        }
    }
}
