// The movement primitives: the A* movement input searches a path to a target and gives, each step, the
// direction to its next waypoint; the move command steps the character along it (speed clamped, one step capped); at the
// end of the path the interact command interacts with what the character's interactor targets.
using System.IO;
using System.Linq;
using Pathfinding;
using TalviNex.Input;
using UnityEngine;

namespace TalviNex.Player
{
    public static class PathMoveJob
    {
        public static AStarMovementController Mover;
        public static string Events = "";

        public static void Setup()
        {
            InteractionJob.Setup();
            new GameObject("Pathfinder").AddComponent<AstarPath>();
            Events = "";
            Mover = InteractionJob.Ellie.AddComponent<AStarMovementController>();
            Mover.OnPathSearchComplete.AddListener(() => Events += "path found; ");
            Mover.OnPathSearchFailed.AddListener(() => Events += "path failed; ");
            Mover.OnReachEndOfPath.AddListener(() => Events += "end of path; ");
        }

        /// <summary>Steps the character along the found path at <paramref name="speed"/> until the end of the path; returns the steps taken.</summary>
        public static int Walk(float speed, int maxSteps = 500)
        {
            int steps = 0;
            while (!Events.Contains("end of path") && steps < maxSteps)
            {
                Mover.GetDirectionToCurrentWaypoint();
                if (Events.Contains("end of path")) break;
                ICommand move = new MoveCommand(Mover.transform, ((IMoveInput)Mover).MovementInputAmount, speed);
                move.Execute();
                PlayerLoopRunner.RunFrames(1);
                steps++;
            }
            return steps;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Mover.SearchPathToTarget(new Vector2(3.2f, 0f));
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"search to (3.2, 0): {Events}");
            var steps = Walk(5f);
            output.WriteLine($"speed 5: {steps} steps to x {Mover.transform.position.x:0.00}; {Events}talk target {(InteractionJob.Talk.TargetInteractable ? InteractionJob.Talk.TargetInteractable.name : "nothing")}");
            InteractionJob.Events.Clear();
            ((ICommand)new InteractCommand(InteractionJob.Talk)).Execute();
            output.WriteLine("interact command: " + string.Join("; ", InteractionJob.Events.Where(e => e.Contains("interaction"))));
            Events = "";
            Mover.SearchPathToTarget(new Vector2(-6f, 0f));
            PlayerLoopRunner.RunFrames(2);
            steps = Walk(1000f);
            output.WriteLine($"speed 1000 back to (-6, 0): {steps} steps (one step at most 0.6) to x {Mover.transform.position.x:0.00}; {Events}");
            return 0;
        }
    }
}
