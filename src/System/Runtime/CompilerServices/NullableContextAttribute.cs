/*
 * Holds one nullable-annotation flag byte for a whole class, struct, interface, delegate or
 * method, set once through the constructor.
 */
#pragma warning disable

namespace System.Runtime.CompilerServices
{
    [global::System.AttributeUsage (
        global::System.AttributeTargets.Class
        | global::System.AttributeTargets.Delegate
        | global::System.AttributeTargets.Interface
        | global::System.AttributeTargets.Method
        | global::System.AttributeTargets.Struct,

        AllowMultiple = false,
        Inherited = false
    )]
    internal sealed class NullableContextAttribute : global::System.Attribute
    {
        /// <summary>
        /// Readonly, so the flag cannot change after construction.
        /// </summary>
        public readonly byte Flag;

        public NullableContextAttribute (byte a)
        {
            Flag = a;
        }
    }
}
