// PositionTransistor moves an object to a marker or a point as one coroutine on its manager: the environment
// (game time) stays paused for the move and the second after it (and the fade, when asked), then resumes and the
// caller's callback runs.
using System.Collections.Generic;
using System.IO;
using GameplayIngredients;
using UnityEngine;

namespace TalviNex.Player
{
    public static class PositionTransistorJob
    {
        public static List<string> Move(GameObject mira, PositionTransistorData data)
        {
            var lines = new List<string>();
            string Where() => $"{mira.name} at {mira.transform.position}, game time paused {PauseController.IsGameTimePaused}";
            data.OnAfterTransition = () => lines.Add("  callback: " + Where());
            Manager.Get<PositionTransistor>().StartTransition(data, out var coroutine);
            lines.Add("  started: " + Where());
            PlayerLoopRunner.RunSeconds(0.5f);
            lines.Add("  after 0.5 s: " + Where());
            PlayerLoopRunner.RunSeconds(2f);
            lines.Add("  after 2.5 s: " + Where());
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var mira = TeleportJob.Setup();
            output.WriteLine("to marker Well, no fade:");
            foreach (var l in Move(mira, new PositionTransistorData(mira, "Well", false))) output.WriteLine(l);
            output.WriteLine("to point (7, 8, 0), with fade:");
            foreach (var l in Move(mira, new PositionTransistorData(mira, new Vector3(7, 8, 0)))) output.WriteLine(l);
            output.WriteLine("to empty name (uses the point (0, 0, 0)):");
            foreach (var l in Move(mira, new PositionTransistorData(mira, "", false))) output.WriteLine(l);
            return 0;
        }
    }
}
