// Job 30 (078 part): presentation from graphs: a ghost's FSM fades its sprite out over a second with DOTween and waits for
// the tween before it goes on; the next state writes an animator's look direction.
using System.IO;
using DG.Tweening;
using NodeCanvas.StateMachines;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class PresentationJob
    {
        public static FSMOwner Owner;

        public static void Setup()
        {
            Boot.Start(null, null);
            var ghost = new GameObject("Ghost", typeof(SpriteRenderer), typeof(Animator));
            Owner = Start(ghost, new object[] { "Look", new Vector2(-1, 1) },
                new DOFade { EndValue = 0, Duration = 1, Ease = Ease.Linear, WaitUntilFinished = true },
                new MecanimSetVector2 { Value = Var<Vector2>("Look") });
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var sprite = Owner.GetComponent<SpriteRenderer>();
            var animator = Owner.GetComponent<Animator>();
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"after 0.5 s: alpha {sprite.color.a:0.0}, state {Owner.currentRootStateName}");
            PlayerLoopRunner.RunSeconds(0.6f);
            output.WriteLine($"after 1.1 s: alpha {sprite.color.a:0.0}, running {Owner.isRunning}, look ({animator.GetFloat("Look X"):0.00}, {animator.GetFloat("Look Y"):0.00})");
            return 0;
        }
    }
}
