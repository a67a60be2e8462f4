// Pause control from graphs: a door's FSM pauses input and game time (the clock stops), another resumes
// game time only, then input.
using System.IO;
using TalviNex.NodeCanvas;
using TalviNex.Time;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Drives the pause and resume actions through graphs started on the one Door object.
    /// </summary>
    public static class PauseJob
    {
        /// <summary>
        /// The graph owner that Setup and Run share; each Start here hands it another action graph.
        /// </summary>
        public static GameObject Door;

        public static void Setup()
        {
            Boot.Start(null, null);
            Door = new GameObject("Door");
            // PauseType values are combined as flags, so a single action pauses input and game
            // time together.
            Start(Door, new object[0], new PauseAction { PauseType = PauseType.Input | PauseType.GameTime });
        }

        /// <summary>
        /// One line holding both pause flags and the clock reading.
        /// </summary>
        static string State() => $"input paused {PauseController.IsInputPaused}, game time paused {PauseController.IsGameTimePaused}, clock {TimeManager.CurrentTime}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // Three seconds pass while both are paused, so the clock shows whether game time
            // moved.
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine("paused 3 s: " + State());
            // Only the game-time flag is cleared; input stays paused until the next resume.
            Start(Door, new object[0], new ResumeAction { ResumeType = PauseType.GameTime });
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine("game time resumed 3 s: " + State());
            Start(Door, new object[0], new ResumeAction { ResumeType = PauseType.Input });
            // One frame runs before the final snapshot.
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine("input resumed: " + State());
            return 0;
        }
    }
}
