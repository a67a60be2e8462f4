// Presentation from graphs: a ghost's FSM fades its sprite out over a second with DOTween and waits for
// the tween before it goes on; the next states write an animator's look direction and move its playing state to the
// second layer, which takes the whole weight.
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
            var animator = ghost.GetComponent<Animator>();
            animator.Play("Float");
            animator.SetLayerWeight(1, 0);
            Owner = Start(ghost, new object[] { "Look", new Vector2(-1, 1), "Layer", 0 },
                new DOFade { EndValue = 0, Duration = 1, Ease = Ease.Linear, WaitUntilFinished = true },
                new MecanimSetVector2 { Value = Var<Vector2>("Look") },
                new ChangeMaxWeightedAnimationLayer { TargetIndex = 1, MaintainPreviousStateInfo = true, ReturnIndexAs = Var<int>("Layer") });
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
            output.WriteLine($"layer {Owner.Get<int>("Layer")}: weights {animator.GetLayerWeight(0)}/{animator.GetLayerWeight(1)}, playing Float {animator.GetCurrentAnimatorStateInfo(1).IsName("Float")}");
            return 0;
        }
    }
}
