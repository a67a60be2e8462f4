// A* rescan: a scan action names the game levels whose A* graphs it rescans (each graph is named after
// its level). Called before any pathfinder is active it waits two frames and tries again; a list with a level that has
// no graph, an empty list and no list at all are refused with the game's own log lines. A rock (box collider) and a pond
// (polygon collider) with the Layered2DGraphUpdateObstacle mark their ground unwalkable at start and after each scan
// (the update's bounds raised by the obstacle's height; the pond's by its outline).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using Pathfinding;
using UnityEngine;

namespace TalviNex.Player
{
    public static class AstarScanJob
    {
        public static readonly List<string> Scanned = new List<string>(), Logged = new List<string>();

        public static Callable Scan(params string[] levels) => EffectActionsJob.Wired<AstarGraphScanAction>("_gameLevelToScan", levels?.ToList());

        public static void Setup()
        {
            Boot.Start("Village", _ => { });
            // A pathfinder an earlier run left behind is not this scene's.
            AstarPath.active = null;
        }

        public static AstarPath Pathfinder()
        {
            var pathfinder = new GameObject("Pathfinder").AddComponent<AstarPath>();
            pathfinder.graphs = new NavGraph[] { new GridGraph { name = "Village" }, new GridGraph { name = "Forest" }, new GridGraph { name = "Cave" } };
            return pathfinder;
        }

        static void OnScan(NavGraph graph) => Scanned.Add(graph.name);
        static void OnLog(string text, string stack, LogType type) { if (type != LogType.Log) Logged.Add(type + ": " + text.Split('\n')[0]); }

        public static string Call(Callable scan, int frames = 0) => Watch(() => Callable.Call(scan), frames);

        /// <summary>Does the step and then runs the given frames; what was scanned and logged meanwhile.</summary>
        public static string Watch(System.Action step, int frames)
        {
            Scanned.Clear();
            Logged.Clear();
            AstarPath.OnGraphPostScan += OnScan;
            Application.logMessageReceived += OnLog;
            try
            {
                step();
                PlayerLoopRunner.RunFrames(frames);
            }
            finally
            {
                AstarPath.OnGraphPostScan -= OnScan;
                Application.logMessageReceived -= OnLog;
            }
            return $"scanned [{string.Join(", ", Scanned)}]" + (Logged.Count > 0 ? $", logged [{string.Join("; ", Logged)}]" : "");
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var forestAndVillage = Scan("Forest", "Village");
            output.WriteLine("no pathfinder yet: " + Call(forestAndVillage));
            output.WriteLine("pathfinder made, two frames later: " + Watch(() => Pathfinder(), 2));
            output.WriteLine("Cave: " + Call(Scan("Cave")));
            output.WriteLine("Lake (no graph), Village: " + Call(Scan("Lake", "Village")));
            output.WriteLine("empty list: " + Call(Scan()));
            output.WriteLine("no list: " + Call(Scan(null)));
            var pathfinder = AstarPath.active;
            var rock = new GameObject("Rock", typeof(BoxCollider2D));
            rock.transform.position = new Vector3(4, 2, 0);
            rock.GetComponent<BoxCollider2D>().size = new Vector2(2, 1);
            rock.AddComponent<Layered2DGraphUpdateObstacle>();
            var pond = new GameObject("Pond", typeof(PolygonCollider2D));
            pond.GetComponent<PolygonCollider2D>().SetPath(0, new[] { new Vector2(0, 0), new Vector2(3, 0), new Vector2(3, 2), new Vector2(0, 2) });
            pond.AddComponent<Layered2DGraphUpdateObstacle>();
            PlayerLoopRunner.RunFrames(1);
            string Updates() => string.Join("; ", pathfinder.graphUpdates.Select(u => $"bounds {u.bounds.center} size {u.bounds.size}, walkable {u.setWalkability}" + (u.shape != null ? $", outline of {u.shape.points.Length}" : "")));
            output.WriteLine("obstacles started: " + Updates());
            pathfinder.graphUpdates.Clear();
            pathfinder.Scan();
            output.WriteLine($"after a scan: {pathfinder.graphUpdates.Count} updates again");
            Object.Destroy(AstarPath.active.gameObject);
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine("no pathfinder at all: " + Call(forestAndVillage, 2));
            return 0;
        }
    }
}
