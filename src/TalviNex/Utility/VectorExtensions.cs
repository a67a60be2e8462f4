/*
 * Extension helpers that compare vectors component by component with tolerance and convert float
 * vectors to integer grid coordinates.
 */
using UnityEngine;

namespace TalviNex.Utility
{
    public static class VectorExtensions
    {
        public static bool Approximately(this Vector3 a, Vector3 b)
        {
            // Each axis must pass Mathf.Approximately, which uses a tolerance scaled to the size
            // of the values.
            return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
        }

        public static bool Approximately(this Vector2 a, Vector2 b)
        {
            return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
        }

        /// <summary>
        /// Floors each component rather than truncating: (−0.5, 1.9, 0) becomes (−1, 1, 0), where a
        /// truncating cast would give 0 for x.
        /// </summary>
        public static Vector3Int ToVector3Int(this Vector3 value)
        {
            return new Vector3Int(
                Mathf.FloorToInt(value.x),
                Mathf.FloorToInt(value.y),
                Mathf.FloorToInt(value.z)
            );
        }
        public static Vector3Int ToVector3Int(this Vector2 value)
        {
            // The Vector2 is widened with z = 0, so the result's z is always 0.
            return ToVector3Int((Vector3)value);
        }
    }
}
