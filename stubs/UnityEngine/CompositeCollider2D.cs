// Stand-in for UnityEngine.CompositeCollider2D (Unity Physics2D module): settings kept; no geometry is merged.
using System.Collections.Generic;

namespace UnityEngine
{
    public class CompositeCollider2D : Collider2D
    {
        public enum GeometryType { Outlines = 0, Polygons = 1 }
        public enum GenerationType { Synchronous = 0, Manual = 1 }
        public GeometryType geometryType { get; set; }
        public GenerationType generationType { get; set; }
        public float vertexDistance { get; set; } = 0.0005f;
        public float edgeRadius { get; set; }
        public int pathCount => 0;
        public int pointCount => 0;
        /// <summary>
        /// Does nothing here, unlike Unity, which merges the used colliders' shapes into paths.
        /// </summary>
        public void GenerateGeometry() { }
        public int GetPath(int index, Vector2[] points) => 0;
        public int GetPath(int index, List<Vector2> points) { points.Clear(); return 0; }
        public int GetPathPointCount(int index) => 0;
    }
}
