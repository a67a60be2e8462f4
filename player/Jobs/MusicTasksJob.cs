// Music and dialogue-variable tasks: in the village by day (its zone music playing), a graph plays an event's
// music over the zone's, pauses and resumes it, stops it handing back to the zone's music, then stops without handing
// back (the zone's music returns with the next clock tick); a condition compares a dialogue variable and keeps its value.
using System.IO;
using ClockStone;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using TalviNex.NodeCanvas;
using TalviNex.Time;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class MusicTasksJob
    {
        public static void Setup()
        {
            AudioJob.Setup();
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 10, 0, 0));
            Manager.Get<GameLevelTransistor>().StartTransition(new GameLevelTransitionData(new[] { "Village" }, "Village", AudioJob.Player, Vector3.zero, false), out _);
            PlayerLoopRunner.RunSeconds(3);
        }

        public static string Music()
        {
            var music = (AudioObject)Player.Setup.Get(AudioController.Instance, "_music");
            return music == null || !(music.IsPlaying() || music.IsPaused()) ? "none" : $"{music.audioID}{(music.IsPaused() ? " (paused)" : "")}";
        }

        public static string Step(global::NodeCanvas.Framework.Task task)
        {
            Start(new GameObject("Director"), new object[0], Fsm(task));
            PlayerLoopRunner.RunFrames(1);
            var now = Music();
            PlayerLoopRunner.RunSeconds(3);
            return $"{now}, 3 s later {Music()}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"village by day: {Music()}");
            output.WriteLine($"play Festival: {Step(new PlayMusic { MusicID = "Festival" })}");
            output.WriteLine($"pause: {Step(new PauseMusic())}");
            output.WriteLine($"resume: {Step(new ResumeMusic())}");
            output.WriteLine($"stop, zone music after: {Step(new StopMusic())}");
            output.WriteLine($"stop, nothing after: {Step(new StopMusic { PlayCurrentZoneMusicAfterStopThisMusic = false })}");
            DialogueLua.SetVariable("Visits", 3);
            string Check(int value)
            {
                var owner = Start(new GameObject("Checker"), new object[] { "Saved", -1 }, Fsm(null, new CheckDialogueVariable<int> { VariableName = "Visits", CompareValue = value, SaveValueAs = Var<int>("Saved") }, null));
                PlayerLoopRunner.RunFrames(2);
                return $"{(!owner.isRunning || owner.currentRootStateName != "Idle" ? "passes" : "holds")}, saved {owner.Get<int>("Saved")}";
            }
            output.WriteLine($"dialogue variable Visits == 2: {Check(2)}; == 3: {Check(3)}");
            return 0;
        }
    }
}
