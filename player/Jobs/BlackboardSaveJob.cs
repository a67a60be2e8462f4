// A graph's blackboard saved with the session. The blackboard saver writes the
// variables whose names start with "$" under its object's unique ID (a list of a supported element type as a list) and,
// once a loaded game has built the level again, reads them back and tells the graph; other variables start as the level
// has them.
using System.Collections.Generic;
using System.IO;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class BlackboardSaveJob
    {
        static IBlackboard Board => GameObject.Find("Well").GetComponent<FSMOwner>().graph.blackboard;

        /// <summary>The tutorial level (loaded with every saved game) holds a well whose graph keeps its state on the blackboard.</summary>
        public static void Setup()
        {
            TitleScene.Assets();
            Boot.Start(null, null);
            SceneManager.RegisterSceneBuilder("Tutorial", _ =>
            {
                var well = new GameObject("Well");
                well.SetActive(false);
                well.AddComponent<UniqueIDReference>();
                var owner = well.AddComponent<FSMOwner>();
                owner.graph = Graphs.Fsm((global::NodeCanvas.Framework.Task)null);
                var board = owner.graph.blackboard;
                board.AddVariable("$Visits", typeof(int)).value = 0;
                board.AddVariable("$Buckets", typeof(List<bool>)).value = new List<bool>();
                board.AddVariable("$Name", typeof(string)).value = "Old well";
                board.AddVariable("Mood", typeof(int)).value = 7;
#pragma warning disable CS0618 // the game's scenes still hold this saver
                well.AddComponent<BlackboardSaver>();
#pragma warning restore CS0618
                well.SetActive(true);
            });
            SceneManager.LoadScene("Tutorial", LoadSceneMode.Additive);
            PlayerLoopRunner.FlushSceneLoads();
        }

        public static string Values() => $"$Visits {Board.GetVariableValue<int>("$Visits")}, $Buckets [{string.Join(", ", Board.GetVariableValue<List<bool>>("$Buckets"))}], " +
            $"$Name {Board.GetVariableValue<string>("$Name")}, Mood {Board.GetVariableValue<int>("Mood")}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"the level's well: {Values()}");
            Board.SetVariableValue("$Visits", 3);
            Board.SetVariableValue("$Buckets", new List<bool> { true, false });
            Board.SetVariableValue("$Name", "Dry well");
            Board.SetVariableValue("Mood", 2);
            output.WriteLine($"played and saved: {Values()}");
            SaveJob.Load(SaveJob.SaveSession());
            output.WriteLine($"the save loaded (the level built anew): {Values()}");
            return 0;
        }
    }
}
