// Stand-in for AstarPath (A* Pathfinding Project, global namespace): the graph host; graphs keep their names, scans notify graph modifiers, nearest-node queries answer the point itself.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public NavGraph[] graphs = new NavGraph[0];
    public string[] tagNames;
    public readonly List<GraphUpdateObject> graphUpdates = new List<GraphUpdateObject>();

    void Awake()
    {
        if (active == null) active = this;
    }

    void OnDestroy()
    {
        if (active == this) active = null;
    }

    public void Scan() => Scan(graphs);
    public void Scan(NavGraph graphToScan) => Scan(new[] { graphToScan });

    public void Scan(NavGraph[] graphsToScan)
    {
        foreach (var m in GraphModifier.active.ToArray()) m.OnPreScan();
        if (graphsToScan != null) foreach (var g in graphsToScan) g?.Scan();
        foreach (var m in GraphModifier.active.ToArray()) m.OnPostScan();
        foreach (var m in GraphModifier.active.ToArray()) m.OnLatePostScan();
    }

    public void UpdateGraphs(GraphUpdateObject ob)
    {
        graphUpdates.Add(ob);
        foreach (var m in GraphModifier.active.ToArray()) m.OnGraphsPostUpdate();
    }

    public void UpdateGraphs(Bounds bounds) => UpdateGraphs(new GraphUpdateObject(bounds));

    public NNInfo GetNearest(Vector3 position) => new NNInfo(new GraphNode { position = position });

    public static string[] FindTagNames()
    {
        if (active != null && active.tagNames != null) return active.tagNames;
        var names = new string[32];
        for (int i = 0; i < names.Length; i++) names[i] = i.ToString();
        names[0] = "Basic Ground";
        return names;
    }
}
