// Path tasks: a fox startled at its side makes a flee path away from the noise (1 to 2 units), measures it and
// checks it against the straight distance (CheckAvailablePath: the detour the cat toy accepts shrinks with distance);
// a condition waits until the fox, carried along, is at the path's end.
using System.IO;
using NodeCanvas.StateMachines;
using Pathfinding;
using Path = Pathfinding.Path;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// A static job that shares one Fox between its flee-path run and the one-off condition checks
    /// in Check, so Setup must run before either.
    /// </summary>
    public static class PathTasksJob
    {
        /// <summary>
        /// Owns the flee graph in Run, and is the spot Check copies to each checker; it stays null
        /// until Setup runs.
        /// </summary>
        public static GameObject Fox;

        /// <summary>
        /// Boots with no scene, then adds a pathfinder object so the Fox's Seeker has an AstarPath
        /// to plan against.
        /// </summary>
        public static void Setup()
        {
            Boot.Start(null, null);
            new GameObject("Pathfinder").AddComponent<AstarPath>();
            Fox = new GameObject("Fox", typeof(Seeker));
        }

        public static string Check(global::NodeCanvas.Framework.ConditionTask condition, object[] variables)
        {
            // Each check gets its own graph owner, a fresh "Checker" object running a machine
            // built around the condition alone.
            var owner = Start(new GameObject("Checker"), variables, Fsm(null, condition, null));
            // The checker stands where the Fox stands, so a condition that measures from its owner
            // uses the same origin Run has set (the world origin for the toy checks).
            owner.transform.position = Fox.transform.position;
            // Two frames pass before the graph is read.
            PlayerLoopRunner.RunFrames(2);
            // A graph still running in "Idle" means the condition held it; a stopped graph or any
            // other state counts as passing.
            var passed = !owner.isRunning || owner.currentRootStateName != "Idle";
            // The checker is destroyed, so the next check never shares state with this one.
            Object.Destroy(owner.gameObject);
            return passed ? "passes" : "holds";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The first argument is parsed as the seed, and a non-number makes int.Parse throw;
            // without arguments the seed is 3.
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 3);
            // Path, Goal and Length start as an empty zero-to-zero path, the origin and 0. The
            // chain flees from (1, 0, 0) with no spread, stores the path and goal, measures that
            // path, then waits with a 0.25 reach distance.
            var owner = Start(Fox, new object[] { "Path", ABPath.Construct(Vector3.zero, Vector3.zero), "Goal", Vector3.zero, "Length", 0f },
                new MakeFleePathFromVector { FleeFrom = new Vector3(1, 0, 0), Spread = 0, SavePathAs = Var<Path>("Path"), SaveGoalPositionAs = Var<Vector3>("Goal") },
                new GetPathTotalLength { Path = Var<Path>("Path"), TotalLength = Var<float>("Length") },
                new HasReachedEndOfPath { Path = Var<Path>("Path"), ReachDistance = 0.25f }, null);
            PlayerLoopRunner.RunFrames(3);
            var goal = owner.Get<Vector3>("Goal");
            var length = owner.Get<float>("Length");
            // Fleeing from +x means the goal should lie at negative x with y near 0, and the
            // length is checked against the 1 to 2 range.
            output.WriteLine($"fleeing from (1, 0): goal {goal}, length {length:0.00} (1 to 2: {length >= 1 && length <= 2}), away {goal.x < 0 && Mathf.Abs(goal.y) < 0.01f}; graph {(owner.isRunning ? "waits in " + owner.currentRootStateName : "done")}");
            // Halfway is half the goal vector, for example (-0.75, 0, 0) for a goal of (-1.5, 0,
            // 0); it stays farther from the goal than 0.25 whenever the goal lies over 0.5 from
            // the origin.
            Fox.transform.position = goal * 0.5f;
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"halfway: graph {(owner.isRunning ? "waits in " + owner.currentRootStateName : "done")}");
            Fox.transform.position = goal;
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"at the end: graph {(owner.isRunning ? "waits in " + owner.currentRootStateName : "done")}");
            // The Fox goes back to the origin, where Available's paths start and where Check
            // places each checker.
            Fox.transform.position = Vector3.zero;
            // Builds a path to the target but fills its points by hand, straight up the y axis, so
            // its length is pathLength while the straight distance is the target's distance. For
            // target (3, 0, 0) and 8, the points are (0,0,0), (0,4,0), (0,8,0).
            string Available(Vector3 target, float pathLength)
            {
                var path = ABPath.Construct(Vector3.zero, target);
                path.vectorPath.Add(Vector3.zero);
                path.vectorPath.Add(new Vector3(0, pathLength / 2, 0));
                path.vectorPath.Add(new Vector3(0, pathLength, 0));
                return Check(new CheckAvailablePath { MovePath = Var<Path>("P"), TargetPosition = target }, new object[] { "P", path });
            }
            // The ratios of path to straight distance are 8/3 ≈ 2.67 and 10/3 ≈ 3.33 for the near
            // toy, and 1.2 and 1.3 for the far one.
            output.WriteLine($"toy 3 away, path 8: {Available(new Vector3(3, 0, 0), 8)}; path 10: {Available(new Vector3(3, 0, 0), 10)}; toy 10 away, path 12: {Available(new Vector3(10, 0, 0), 12)}; path 13: {Available(new Vector3(10, 0, 0), 13)}");
            return 0;
        }
    }
}
