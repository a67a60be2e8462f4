// Stand-in for Pathfinding.OnGraphDelegate (A* Pathfinding Project): the callback told about one graph.
namespace Pathfinding
{
    public delegate void OnGraphDelegate(NavGraph graph);
}
