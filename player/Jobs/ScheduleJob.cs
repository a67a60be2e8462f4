// An NPC's schedule under an FSM owner: ScheduleAction plays its animation and waits out its game
// minutes on the running clock, the elapsed-minutes check passes, then a game time is made and the clock is set to it.
using System.IO;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion;
using TalviNex.NodeCanvas;
using TalviNex.Time;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup builds one baker and its graph. Run steps the frames and reads the graph's state, the
    /// animator, and the Signals text that the signal handler appends to.
    /// </summary>
    public static class ScheduleJob
    {
        public static FSMOwner Owner;
        /// <summary>
        /// The signal handler appends to this. Setup never resets it, so it grows if Setup runs
        /// more than once.
        /// </summary>
        public static string Signals = "";

        public static void Setup()
        {
            Boot.Start(null, null);
            var npc = new GameObject("Baker");
            npc.AddComponent<Animator>();
            var signal = ScriptableObject.CreateInstance<SignalDefinition>();
            signal.onInvoke += (sender, receiver, global, args) => Signals += $"start signal from {sender.name} at {TimeManager.CurrentTime}; ";
            // Start holds the clock as it was at setup, and the elapsed-minutes check compares
            // against it with at least 30 minutes. Closing starts as a default GameTime and is the
            // variable the 18:05 time is saved into.
            Owner = Start(npc, new object[] { "Start", TimeManager.CurrentTime, "Closing", new GameTime() },
                new ScheduleAction { AnimationName = "Knead", LookDirectionVector = new Vector3(1, 0), MinutesToGo = 30, ActionStartSignal = signal },
                new CheckElapsedMinutesWithCurrentTime { TimeToCompare = Var<GameDateTime>("Start"), ComparingMinute = 30, CheckType = CompareMethod.GreaterOrEqualTo },
                new CreateGameTimeAction { Hour = 18, Minute = 5, SaveAs = Var<GameTime>("Closing") },
                new SetCurrentTimeToInputTime { HourToChange = 18, MinuteToChange = 47 });
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var animator = Owner.GetComponent<Animator>();
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"{Signals}state {Owner.currentRootStateName}, playing Knead {animator.GetCurrentAnimatorStateInfo(0).IsName("Knead")}, look x {animator.GetFloat("Look X")}");
            // The two reads fall about 29 and 31 seconds after the first frame, on either side of
            // the 30 used by MinutesToGo and ComparingMinute.
            PlayerLoopRunner.RunSeconds(29);
            output.WriteLine($"at {TimeManager.CurrentTime}: state {Owner.currentRootStateName}");
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"at {TimeManager.CurrentTime}: running {Owner.isRunning}, closing {Owner.Get<GameTime>("Closing")}");
            return 0;
        }
    }
}
