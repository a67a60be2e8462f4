// Stand-in for A* Pathfinding Project graph pieces (Pathfinding): GraphNode, NNInfo, NavGraph, GraphUpdateObject, GraphUpdateShape and PathUtilities; this file holds the family.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class GraphNode
    {
        public Vector3 position;
        public bool Walkable = true;
        public uint Tag;
        public uint Area;
    }

    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 position;
        public NNInfo(GraphNode node) { this.node = node; position = node == null ? Vector3.zero : node.position; }
    }

    public class NavGraph
    {
        public string name;
        public uint graphIndex;
        public bool drawGizmos = true;
        public virtual void Scan() { }
    }

    public class GraphUpdateShape
    {
        public Vector3[] points;
        public bool convex;
        public Matrix4x4 matrix;
        public float minimumHeight;

        public GraphUpdateShape() { }

        public GraphUpdateShape(Vector3[] points, bool convex, Matrix4x4 matrix, float minimumHeight)
        {
            this.points = points;
            this.convex = convex;
            this.matrix = matrix;
            this.minimumHeight = minimumHeight;
        }
    }

    public class GraphUpdateObject
    {
        public Bounds bounds;
        public bool updatePhysics = true;
        public bool modifyWalkability;
        public bool setWalkability;
        public int addPenalty;
        public bool modifyTag;
        public int setTag;
        public GraphUpdateShape shape;

        public GraphUpdateObject() { }
        public GraphUpdateObject(Bounds b) { bounds = b; }
    }

    public static class PathUtilities
    {
        public static bool IsPathPossible(GraphNode node1, GraphNode node2) =>
            node1 != null && node2 != null && node1.Walkable && node2.Walkable && node1.Area == node2.Area;

        public static bool IsPathPossible(List<GraphNode> nodes)
        {
            for (int i = 1; i < nodes.Count; i++) if (!IsPathPossible(nodes[0], nodes[i])) return false;
            return true;
        }
    }
}
