// Stand-in for UnityEngine.EdgeCollider2D (Unity Physics2D module): points kept.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores points only; no collision shape is ever built.
    /// </summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        public float edgeRadius { get; set; }
        public int pointCount => points.Length;
        public int edgeCount => System.Math.Max(0, points.Length - 1);
        public bool SetPoints(List<Vector2> points) { this.points = points.ToArray(); return true; }
        public int GetPoints(List<Vector2> points) { points.Clear(); points.AddRange(this.points); return points.Count; }
    }
}
