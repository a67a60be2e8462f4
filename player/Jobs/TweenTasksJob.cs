// Tween tasks: a lantern's graph moves it over two seconds without waiting (the graph goes on to tint it and
// waits for the tint), and a second graph kills the move halfway, leaving the lantern where the move had brought it.
using System.IO;
using DG.Tweening;
using NodeCanvas.Tasks.Actions;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class TweenTasksJob
    {
        public static GameObject Lantern;

        public static void Setup()
        {
            Boot.Start(null, null);
            Lantern = new GameObject("Lantern", typeof(SpriteRenderer));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var body = Lantern.GetComponent<SpriteRenderer>();
            var board = Lantern.AddComponent<global::NodeCanvas.StateMachines.FSMOwner>().blackboard;
            foreach (var name in new[] { "Move", "Tint" }) global::NodeCanvas.Framework.IBlackboardExtensions.AddVariable(board, name, typeof(Tween));
            var owner = Start(Lantern, new object[0],
                new DOMove { Destination = new Vector3(4, 0, 0), Duration = 2f, Tween = Var<Tween>("Move") },
                new DOColor { EndColor = Color.red, Duration = 0.5f, Ease = Ease.Linear, WaitUntilFinished = true, Tween = Var<Tween>("Tint") });
            PlayerLoopRunner.RunSeconds(0.25f);
            output.WriteLine($"0.25 s: at {Lantern.transform.position}, colour {body.color}, graph {(owner.isRunning ? "waits in " + owner.currentRootStateName : "done")}");
            PlayerLoopRunner.RunSeconds(0.75f);
            output.WriteLine($"1 s: at {Lantern.transform.position}, colour {body.color}, graph {(owner.isRunning ? "waits in " + owner.currentRootStateName : "done")}");
            var move = owner.Get<Tween>("Move");
            Start(new GameObject("Stopper"), new object[] { "Move", move }, new KillTween { Tween = Var<Tween>("Move") });
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"killed at 1 s, 2.5 s: at {Lantern.transform.position}, move active {move.IsActive()}");
            return 0;
        }
    }
}
