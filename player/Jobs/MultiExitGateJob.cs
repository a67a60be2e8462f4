// A gate with several exits (with the SetMonoGateExit task): the village station's gate leads to the first of
// its exits (the forest) until a graph picks another by its key (the cave); a graph with no key leaves the choice. The
// gate keeps its hand-set name, so each destination holds the same "Village_Station_Exit".
using System.IO;
using TalviNex.NodeCanvas;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    /// <summary>
    /// Sends the player through a multi-exit gate three times, each in a freshly booted village, to
    /// show which exit each choice leads to.
    /// </summary>
    public static class MultiExitGateJob
    {
        public static MultiExitGate Station;

        /// <summary>
        /// Builds an ExitInfo keyed by the scene name. Exit("Cave") has key "Cave", path
        /// "Assets/Scenes/Cave.unity" and a GameLevel starting the Cave scene.
        /// </summary>
        static object Exit(string scene) => Rows.Make(Rows.Nested(typeof(MultiExitGate), "ExitInfo"), "Key", scene,
            "SceneReference", Rows.Make<SceneReference>("_scenePath", $"Assets/Scenes/{scene}.unity"),
            "GameLevel", Rows.Asset<GameLevel>(scene, "_startupScenes", new object[] { scene }));

        public static void Setup()
        {
            // Both scenes place an object with the same name at different spots, (8, 2) and (-5,
            // 1), so the arrival position tells which scene was reached.
            SceneManager.RegisterSceneBuilder("Forest", s => new GameObject("Village_Station_Exit").transform.position = new Vector3(8, 2));
            SceneManager.RegisterSceneBuilder("Cave", s => new GameObject("Village_Station_Exit").transform.position = new Vector3(-5, 1));
            Boot.Start("Village", s =>
            {
                var go = new GameObject("Village_Station", typeof(BoxCollider2D));
                go.SetActive(false);
                var gate = go.AddComponent<MonoGate>();
                Rows.Set(gate, "_useSpecialName", true);
                // The gate's own target is Forest, the first entry in the exit list set below.
                Rows.Set(gate, "_sceneReference", Rows.Make<SceneReference>("_scenePath", "Assets/Scenes/Forest.unity"));
                Rows.Set(gate, "_gameLevel", Rows.Asset<GameLevel>("Forest", "_startupScenes", new object[] { "Forest" }));
                Rows.Set(gate, "_sharedKey", "Station");
                Rows.Set(gate, "_id", "A");
                // Forest comes first and Cave second. Keys for SetMonoGateExit match the scene
                // names.
                Station = UIJobs.Add<MultiExitGate>(go, "_monoGate", gate, "_exitInfos", new[] { Exit("Forest"), Exit("Cave") });
                go.SetActive(true);
            });
            // The usage handler and the player are kept across scene loads so they survive the
            // gate's scene change.
            Object.DontDestroyOnLoad(new GameObject("GateUsage", typeof(GateUsageDataHandler)));
            GatesJob.Player = TalviNex.Player.Setup.Player("Ellie", typeof(GateUser));
            Object.DontDestroyOnLoad(GatesJob.Player);
        }

        /// <summary>
        /// Runs a one-task graph on the gate's object. Run passes "Cave", and "" for the graph with
        /// no key.
        /// </summary>
        public static void Pick(string key) => Graphs.Start(Station.gameObject, new object[0], new SetMonoGateExit { MultiExitGate = Station, Key = key });

        public static string Travel()
        {
            var gate = Station.GetComponent<MonoGate>();
            // The destination is read before Pass, since the scene changes afterwards.
            var to = gate.ConnectedSceneName;
            gate.Pass(GatesJob.Player);
            // 240 frames give the scene load time to finish before the active scene and the
            // position are read.
            PlayerLoopRunner.RunFrames(240);
            return $"gate to {to}: now in {SceneManager.GetActiveScene().name} at {GatesJob.Player.transform.position}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("first exit: " + Travel());
            // Setup reboots the village, so each trip starts from a new gate with its default
            // exit.
            Setup();
            Pick("Cave");
            output.WriteLine("graph picks Cave: " + Travel());
            Setup();
            Pick("Cave");
            Pick("");
            output.WriteLine("Cave, then a graph with no key: " + Travel());
            return 0;
        }
    }
}
