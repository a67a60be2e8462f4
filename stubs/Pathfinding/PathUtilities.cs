// Stand-in for Pathfinding.PathUtilities (A* Pathfinding Project): reachability over open ground (walkable nodes in one area).
namespace Pathfinding
{
    public static class PathUtilities
    {
        public static bool IsPathPossible(GraphNode node1, GraphNode node2) =>
            node1 != null && node2 != null && node1.Walkable && node2.Walkable && node1.Area == node2.Area;
    }
}
