using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// An object field that only takes objects implementing the given interface.
    /// </summary>
    public class RequireInterfaceAttribute : PropertyAttribute
    {
        public Type RequiredType { get; }

        public RequireInterfaceAttribute(Type requiredType)
        {
            RequiredType = requiredType;
        }
    }
}
