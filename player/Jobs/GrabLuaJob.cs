// The grabbing commands dialogue Lua runs: GrabObject hands a scene object to a grabber (here without
// letting go: AllowRelease off), CompareGrabbingName / GrabbingNameContains ask what is carried, ReleaseObject lets it go
// (destroying copies made from Resources by GrabObjectInResource), HoldObject is the obsolete form of the latter.
// Input lines: Lua code, "release" (the player's own release).
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex.Player
{
    public static class GrabLuaJob
    {
        public static void Setup()
        {
            GrabbingJob.Setup();
            Player.Setup.Prefab("Lantern", go => GrabbingJob.Build(go, false));
            foreach (var f in LuaUtility.FindAllLuaFunction(false).Where(f => f.value.DeclaringType?.Name == "ObjectGrabberLuaCommands")) Lua.RegisterFunction(f.key, null, f.value);
        }

        public static string State() => $"carrying {(GrabbingJob.Ellie.IsGrabbing ? GrabbingJob.Ellie.GrabbingObject.name : "nothing")}, allow release {GrabbingJob.Ellie.AllowRelease}, lanterns {Object.FindObjectsOfType<Grabbing.GrabbableObject>().Count(g => g.name.StartsWith("Lantern"))}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            var text = input.ReadToEnd().Trim();
            var lines = text.Length > 0 ? text.Split('\n') : new[] { "GrabObject(\"Ellie\", \"Crate\", false)", "release", "return CompareGrabbingName(\"Ellie\", \"Crate\")",
                "return GrabbingNameContains(\"Ellie\", \"ate\")", "ReleaseObject(\"Ellie\")", "GrabObjectInResource(\"Ellie\", \"Lantern\")", "return CompareGrabbingName(\"Ellie\", \"Crate\")",
                "ReleaseObject(\"Ellie\")", "HoldObject(\"Ellie\", \"Lantern\")", "ReleaseObject(\"Ellie\")", "GrabObject(\"Nobody\", \"Crate\")" };
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                GrabbingJob.Events.Clear();
                var result = line == "release" ? default : Lua.Run(line);
                if (line == "release") GrabbingJob.Ellie.Release();
                PlayerLoopRunner.RunFrames(1);
                output.WriteLine($"{line}: {(line.StartsWith("return") ? result.AsBool + "; " : "")}{State()}" + (GrabbingJob.Events.Count > 0 ? "; " + string.Join(", ", GrabbingJob.Events) : ""));
            }
            return 0;
        }
    }
}
