// Stand-in for Pathfinding.GraphUpdateShape (A* Pathfinding Project): a polygon region of a graph update.
using UnityEngine;

namespace Pathfinding
{
    public class GraphUpdateShape
    {
        public Vector3[] points;
        public bool convex;
        public Matrix4x4 matrix;
        public float minimumHeight;
        public GraphUpdateShape() { }
        public GraphUpdateShape(Vector3[] points, bool convex, Matrix4x4 matrix, float minimumHeight)
        {
            this.points = points; this.convex = convex; this.matrix = matrix; this.minimumHeight = minimumHeight;
        }
    }
}
