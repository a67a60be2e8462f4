// Stand-in for Pathfinding.GraphUpdateObject (A* Pathfinding Project): the description of a graph region change.
using UnityEngine;

namespace Pathfinding
{
    public class GraphUpdateObject
    {
        public Bounds bounds;
        public GraphUpdateShape shape;
        public bool updatePhysics = true;
        public bool resetPenaltyOnPhysics = true;
        public bool updateErosion = true;
        public int addPenalty;
        public bool modifyWalkability;
        public bool setWalkability;
        public bool modifyTag;
        public int setTag;
        public GraphUpdateObject() { }
        public GraphUpdateObject(Bounds b) { bounds = b; }
    }
}
