// Stand-in for Pathfinding.NavGraph (A* Pathfinding Project), with NNInfo and NNConstraint: a named graph; it holds no
// nodes, so the nearest node of a point is a node at that point.
using UnityEngine;

namespace Pathfinding
{
    public abstract class NavGraph
    {
        public string name = "";
        public uint graphIndex;
        public bool drawGizmos = true;
        /// <summary>
        /// Always 0, unlike the library's count of the graph's nodes.
        /// </summary>
        public int CountNodes() => 0;
        /// <summary>
        /// Returns a new node at the point itself, while the library searches the graph's own
        /// nodes.
        /// </summary>
        public virtual NNInfo GetNearest(Vector3 position, NNConstraint constraint = null) => new NNInfo(new PointNode(position));
    }

    public class PointGraph : NavGraph { }
    public class GridGraph : NavGraph { public int width, depth; public float nodeSize = 1f; public Vector3 center; }

    public class NNConstraint
    {
        public bool constrainWalkability = true, walkable = true, constrainTags = true, constrainArea, distanceXZ;
        public int tags = -1, area = -1, graphMask = -1;
        public static NNConstraint Default => new NNConstraint();
        public static NNConstraint None => new NNConstraint { constrainWalkability = false, constrainTags = false };
        public virtual bool Suitable(GraphNode node) => (!constrainWalkability || node.Walkable == walkable) && (!constrainTags || ((tags >> (int)node.Tag) & 1) != 0);
    }

    public struct NNInfo
    {
        public readonly GraphNode node;
        public readonly Vector3 position;
        public NNInfo(GraphNode node) { this.node = node; position = node != null ? (Vector3)node.position : Vector3.zero; }
        public static explicit operator Vector3(NNInfo ob) => ob.position;
        public static explicit operator GraphNode(NNInfo ob) => ob.node;
    }
}
