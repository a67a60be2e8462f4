// Stand-in for Pathfinding.GraphNode and PointNode (A* Pathfinding Project): a node of a graph with position, tag and walkability.
namespace Pathfinding
{
    public abstract class GraphNode
    {
        public Int3 position;
        public bool Walkable { get; set; } = true;
        public uint Tag { get; set; }
        public uint Penalty { get; set; }
        public uint Area { get; set; } = 1;
        public uint GraphIndex { get; set; }
        public int NodeIndex { get; internal set; }
        public bool Destroyed => false;
    }

    public class PointNode : GraphNode
    {
        public PointNode() { }
        public PointNode(UnityEngine.Vector3 position) { this.position = (Int3)position; }
    }
}
