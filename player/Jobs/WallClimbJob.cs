// Job 31 (158): after a slip from high up, the falling-animation task times the landing and finish clips to the climber's landing duration.
using System.IO;
using NodeCanvas.Framework;
using TalviNex.Core.WallClimbing;
using TalviNex.Core.WallClimbing.NodeCanvas;
using UnityEngine;

namespace TalviNex.Player
{
    public static class WallClimbJob
    {
        static AnimationClip Clip(string name, float length) => new AnimationClip { name = name, length = length };

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start("Cliff", _ => { });
            var go = new GameObject("Ellie");
            var animator = go.AddComponent<Animator>();
            var holder = new GameObject("Climber");
            holder.SetActive(false);
            var climber = holder.AddComponent<NewWallClimber>();
            climber.State = ClimberState.Slipping;
            WallClimberFallingAnimationActionTask Task(AnimationClip finish) => new WallClimberFallingAnimationActionTask
            {
                FallingHeightLevel = new BBParameter<ClimberFallingHeightLevel>(ClimberFallingHeightLevel.High),
                WallClimber = new BBParameter<NewWallClimber>(climber), Animator = new BBParameter<Animator>(animator),
                LowLandingClip = new BBParameter<AnimationClip>(Clip("Land_Low", 0.4f)), MediumLandingClip = new BBParameter<AnimationClip>(Clip("Land_Medium", 0.8f)),
                HighLandingClip = new BBParameter<AnimationClip>(Clip("Land_High", 1.2f)), LandingFinishClip = new BBParameter<AnimationClip>(finish),
            };
            string State() => animator.GetCurrentAnimatorStateInfo(0).IsName("ClimbingFalling_Finish") ? "Finish" : animator.GetCurrentAnimatorStateInfo(0).IsName("ClimbingFalling_High") ? "High" : "none";
            var task = Task(Clip("Land_Finish", 0.6f));
            output.WriteLine($"falling: {task.Execute(animator, null)}, state {State()}, speed {animator.speed}");
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"still slipping after 0.5 s: {task.Execute(animator, null)}, speed {animator.speed}");
            climber.State = ClimberState.Waiting;
            var start = UnityEngine.Time.time;
            string last = null;
            while (task.Execute(animator, null) == Status.Running)
            {
                if (State() != last) output.WriteLine($"landed +{UnityEngine.Time.time - start:0.00} s: state {last = State()}, speed {animator.speed:0.00}");
                PlayerLoopRunner.Frame();
            }
            output.WriteLine($"done +{UnityEngine.Time.time - start:0.00} s: {task.status}, speed {animator.speed}");
            output.WriteLine($"without a finish clip: {Task(null).Execute(animator, null)}");
            return 0;
        }
    }
}
