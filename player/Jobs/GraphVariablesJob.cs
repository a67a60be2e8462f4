// Graph and blackboard utilities: a lamp's FSM sets a variable of its owner's graph by name, then
// splits the colour into its channels and builds it again with another alpha.
using System.IO;
using NodeCanvas.Framework.Internal;
using NodeCanvas.StateMachines;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class GraphVariablesJob
    {
        public static FSMOwner Owner;

        public static void Setup()
        {
            Boot.Start(null, null);
            Owner = Start(new GameObject("Lamp"), new object[] { "Color", Color.white, "R", 0f, "G", 0f, "B", 0f, "A", 0f, "Dim", Color.white },
                new SetOtherGraphVariable { VariableName = "Color", Value = new BBObjectParameter(typeof(Color)) { value = new Color(1, 0.5f, 0.25f) } },
                new DecomposeColor { Color = Var<Color>("Color"), Red = Var<float>("R"), Green = Var<float>("G"), Blue = Var<float>("B"), Alpha = Var<float>("A") },
                new ComposeColor { Red = Var<float>("R"), Green = Var<float>("G"), Blue = Var<float>("B"), Alpha = 0.5f, Color = Var<Color>("Dim") });
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"colour {Owner.Get<Color>("Color")}; channels {Owner.Get<float>("R")} {Owner.Get<float>("G")} {Owner.Get<float>("B")} {Owner.Get<float>("A")}; dimmed {Owner.Get<Color>("Dim")}");
            return 0;
        }
    }
}
