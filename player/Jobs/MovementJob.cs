// A creature's movement under an FSM owner: a path to a point over the A* stand-in, followed waypoint by
// waypoint in physics steps, then a straight move back to a goal position; a restarted move runs one mover.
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
    /// Starts a graph on a fox that paths to (3, 4), walks the path and then moves straight to a
    /// home point. Run reads the graph's variables and state names as it goes.
    /// </summary>
    public static class MovementJob
    {
        public static FSMOwner Owner;

        public static void Setup(Vector3 home)
        {
            Boot.Start(null, null);
            // The AstarPath object is created before the graph starts, so paths can be made from
            // the first frame.
            new GameObject("Pathfinder").AddComponent<AstarPath>();
            var fox = new GameObject("Fox", typeof(Rigidbody2D), typeof(Seeker), typeof(Animator));
            // Blackboard variables are seeded first (Path with a zero-length ABPath). The three
            // states run in order: the first writes Path and Goal, the second reads Path and
            // writes Look, and the last moves to home.
            Owner = Start(fox, new object[] { "Path", ABPath.Construct(Vector3.zero, Vector3.zero), "Goal", Vector3.zero, "Look", Vector3.zero },
                new MakePathToVector { Target = new Vector3(3, 4), SavePathAs = Var<Path>("Path"), SaveGoalPositionAs = Var<Vector3>("Goal") },
                new MoveToPath { Path = Var<Path>("Path"), Speed = 5, ReachDistance = 0.1f, LookDirectionOutput = Var<Vector3>("Look"), AnimationName = "Run" },
                new MoveToGoalPosition { GoalPosition = home, AnimationName = "Walk" });
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup(new Vector3(1, 0));
            var body = Owner.GetComponent<Rigidbody2D>();
            // Two frames give the first state time to make the path and write Goal and Path.
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"path to {Owner.Get<Vector3>("Goal")}: {Owner.Get<Path>("Path").vectorPath.Count} points; state {Owner.currentRootStateName}");
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"after 0.5 s: at {body.position}, looking {Owner.Get<Vector3>("Look")}");
            // Waits for the root state to change, which happens only once the path has been
            // walked.
            PlayerLoopRunner.RunUntil(() => Owner.currentRootStateName == "MoveToGoalPosition");
            output.WriteLine($"reached {body.position}; state {Owner.currentRootStateName}");
            // Ends when the owner stops running after the final state.
            PlayerLoopRunner.RunUntil(() => !Owner.isRunning);
            output.WriteLine($"home at {body.position}, playing {(Owner.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Walk") ? "Walk" : "?")}");
            return 0;
        }
    }
}
