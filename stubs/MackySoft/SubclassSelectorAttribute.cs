// Stand-in for SubclassSelectorAttribute (MackySoft SerializeReferenceExtensions, global namespace): inspector type picker for [SerializeReference] fields, no runtime effect.
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public sealed class SubclassSelectorAttribute : PropertyAttribute
{
}
