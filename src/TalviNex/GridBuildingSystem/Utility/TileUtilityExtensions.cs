/*
 * Extension helpers for grid tile coordinates: conversions between 2D and 3D integer vectors and
 * an x/y bounds containment test.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem.Utility
{
    public static class TileUtilityExtensions
    {
        public static Vector2 ToVector2(this Vector2Int v) => new(v.x, v.y);
        /// <summary>
        /// The z component is always set to 0.
        /// </summary>
        public static Vector3Int ToVector3Int(this Vector2Int v) => new(v.x, v.y, 0);
        /// <summary>
        /// The z component is dropped.
        /// </summary>
        public static Vector2Int ToVector2Int(this Vector3Int v) => new(v.x, v.y);

        /// <summary>
        /// True when self lies within other on x and y; z is ignored, and shared edges count as
        /// inside, e.g. x 2..5 is inside x 0..5.
        /// </summary>
        public static bool IsInside(this BoundsInt self, BoundsInt other)
        {
            return (self.xMin >= other.xMin) &&
                   (self.xMax <= other.xMax) &&
                   (self.yMin >= other.yMin) &&
                   (self.yMax <= other.yMax);
        }
    }
}
