/*
 * Marker attribute for fields that hold a terrain GUID. Because of Conditional("UNITY_EDITOR"),
 * uses of it are kept only when that symbol is defined.
 */
using System.Diagnostics;

using UnityEngine;

namespace TalviNex.Terrain
{
    [Conditional("UNITY_EDITOR")]
    public class TerrainGUIDAttribute : PropertyAttribute 
    {
    }
}
