// Teleport tasks: a graph on the villager Mira moves her to a marker (TeleportToPosition, waiting for
// the transition), to a place of the scene's teleport catalog, fails on a name the catalog lacks (she stays), and moves
// her into the forest scene to its gate (Teleport with a scene name goes through the level transition).
using System.IO;
using TalviNex.Core.SceneTransistor;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class TeleportTasksJob
    {
        public static GameObject Mira;
        public static SceneTeleportLocationCatalog Catalog;

        public static void Setup()
        {
            Mira = TeleportJob.Setup();
            Catalog = ScriptableObject.CreateInstance<SceneTeleportLocationCatalog>();
            Catalog.name = "Village_Teleports";
            Rows.Set(Catalog, "_keys", new[] { "Bridge", "Bridge" });
            Rows.Set(Catalog, "_values", new[] { new Vector3(5, -1, 0), new Vector3(6, -1, 0) });
            ((ISerializationCallbackReceiver)Catalog).OnAfterDeserialize();
        }

        /// <summary>Mira's graph runs <paramref name="task"/>; after <paramref name="seconds"/>, where she is.</summary>
        public static string Step(global::NodeCanvas.Framework.ActionTask task, float seconds)
        {
            var owner = Start(Mira, new object[0], Fsm(task));
            PlayerLoopRunner.RunSeconds(0.2f);
            var early = $"{(owner.isRunning ? "waiting" : "done")} at {Mira.transform.position}";
            PlayerLoopRunner.RunSeconds(seconds);
            return $"after 0.2 s {early}; after {seconds + 0.2f:0.#} s {(owner.isRunning ? "waiting" : "done")}, {Mira.name} in {Mira.scene.name} at {Mira.transform.position}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("to marker Well: " + Step(new TeleportToPosition { DestinationName = "Well" }, 2));
            output.WriteLine("to catalog's Bridge_1: " + Step(new TeleportToPosition { TeleportLocationCatalog = Catalog, DestinationName = "Bridge_1" }, 2));
            output.WriteLine("to catalog's Nowhere: " + Step(new TeleportToPosition { TeleportLocationCatalog = Catalog, DestinationName = "Nowhere" }, 0));
            output.WriteLine("to Forest's ForestGate: " + Step(new Teleport { SceneName = "Forest", DestinationName = "ForestGate" }, 3));
            return 0;
        }
    }
}
