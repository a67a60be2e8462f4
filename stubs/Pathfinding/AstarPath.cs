// Stand-in for AstarPath (A* Pathfinding Project, global namespace): the active pathfinder; keeps its graphs and tag
// names, keeps the graph updates it is handed (applying nothing), tells who listens which graphs a scan went over, and
// hands path results back once per frame.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    public NavGraph[] graphs = new NavGraph[0];
    public string[] tagNames = new string[32];
    public bool isScanning { get; private set; }
    public static OnGraphDelegate OnGraphPostScan;

    internal static readonly List<(Seeker seeker, Path path)> Pending = new List<(Seeker, Path)>();
    static AstarPath()
    {
        PlayerLoopRunner.BeforeUpdate += () =>
        {
            var batch = Pending.ToArray(); Pending.Clear();
            foreach (var (seeker, path) in batch) if (seeker != null) seeker.Complete(path);
        };
    }

    void Awake() { active = this; }
    void OnDestroy() { if (active == this) active = null; }

    public static string[] FindTagNames()
    {
        var names = active != null ? (string[])active.tagNames.Clone() : new string[32];
        for (int i = 0; i < names.Length; i++) if (string.IsNullOrEmpty(names[i])) names[i] = i.ToString();
        return names;
    }
    public string[] GetTagNames() => FindTagNames();
    public NNInfo GetNearest(Vector3 position) => GetNearest(position, null);
    public NNInfo GetNearest(Vector3 position, NNConstraint constraint) => new NNInfo(new PointNode(position));
    public void Scan() => Scan(graphs);
    public void Scan(NavGraph graphToScan)
    {
        if (graphToScan == null) throw new System.ArgumentNullException();
        Scan(new[] { graphToScan });
    }
    public void Scan(NavGraph[] graphsToScan)
    {
        foreach (var graph in graphsToScan ?? graphs) if (graph != null) OnGraphPostScan?.Invoke(graph);
        foreach (var m in FindObjectsOfType<GraphModifier>()) m.OnPostScan();
    }
    public void UpdateGraphs(Bounds bounds) { }
    public readonly List<GraphUpdateObject> graphUpdates = new List<GraphUpdateObject>();
    public void UpdateGraphs(GraphUpdateObject ob) => graphUpdates.Add(ob);
    public void FlushGraphUpdates() { }
    public static void StartPath(Path path, bool pushToFront = false) { }
}
