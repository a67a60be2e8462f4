// Stand-in for MackySoft.SerializeReferenceExtensions.AddTypeMenuAttribute (MackySoft SerializeReferenceExtensions): menu name of a type in the inspector picker.
using System;

namespace MackySoft.SerializeReferenceExtensions
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class AddTypeMenuAttribute : Attribute
    {
        public string MenuName { get; }
        public int Order { get; }
        public AddTypeMenuAttribute(string menuName, int order = 0) { MenuName = menuName; Order = order; }
    }
}
