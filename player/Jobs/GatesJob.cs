// Travel through gates between two scenes: the gate names itself after its scenes, the level
// transistor loads the other scene and puts the player at the gate's exit; unlock and use counts are saved, the last
// exit kept. 'gatesequence': the gate plays its entry sequence first (a NodeCanvas graph on a child; input and game time
// paused, the player hidden), then the transition shows the player in the other scene.
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class GatesJob
    {
        public static GameObject Player;
        public static GateUsageDataSaver Saver;

        static MonoGate Gate(string to, string id, bool sequenced = false)
        {
            var go = new GameObject("Gate", typeof(BoxCollider2D));
            GateSequencer sequencer = null;
            if (sequenced)
            {
                // The sequencer sits on the gate (the gate finds it there); its graph ends at once.
                sequencer = go.AddComponent<GateSequencer>();
                var cutscene = new GameObject("GateCutscene");
                cutscene.transform.SetParent(go.transform);
                var owner = cutscene.AddComponent<global::NodeCanvas.StateMachines.FSMOwner>();
                owner.graph = Graphs.Fsm((global::NodeCanvas.Framework.Task)null);
                Rows.Set(sequencer, "_sequencingGraphOwner", owner);
            }
            var gate = go.AddComponent<MonoGate>();
            Rows.Set(gate, "_sequencer", sequencer);
            Rows.Set(gate, "_sceneReference", Rows.Make<SceneReference>("_scenePath", $"Assets/Scenes/{to}.unity"));
            Rows.Set(gate, "_gameLevel", Rows.Asset<GameLevel>(to, "_startupScenes", new object[] { to }));
            Rows.Set(gate, "_sharedKey", "VillageForest");
            Rows.Set(gate, "_id", id);
            return gate;
        }

        public static void Setup(bool sequenced = false)
        {
            // Each scene holds its gate to the other and the exit where the other's gate lands the player.
            SceneManager.RegisterSceneBuilder("Forest", s => { Gate("Village", "B"); new GameObject("Village_Forest_Exit").transform.position = new Vector3(8, 2); });
            Boot.Start("Village", s => { Gate("Forest", "A", sequenced); new GameObject("Forest_Village_Exit").transform.position = new Vector3(-3, 0); });
            var data = new GameObject("GateUsage", typeof(GateUsageDataHandler));
            Saver = data.AddComponent<GateUsageDataSaver>();
            Object.DontDestroyOnLoad(data);
            Player = TalviNex.Player.Setup.Player("Ellie", typeof(GateUser));
            Object.DontDestroyOnLoad(Player);
        }

        public static string Pass()
        {
            var gate = Object.FindObjectOfType<MonoGate>();
            var name = gate.name;
            gate.Pass(Player);
            PlayerLoopRunner.RunFrames(240);
            return name;
        }

        public static string State() => $"in {SceneManager.GetActiveScene().name}, player shown {Player.activeSelf}, input paused {PauseController.IsInputPaused}, game time paused {PauseController.IsGameTimePaused}";

        public static int Sequence(string[] args, TextReader input, TextWriter output)
        {
            Setup(sequenced: true);
            var gate = Object.FindObjectOfType<MonoGate>();
            gate.Pass(Player);
            output.WriteLine($"entering {gate.name}: sequence running {GateSequencer.RunningSequencer != null}, {State()}");
            PlayerLoopRunner.RunFrames(240);
            output.WriteLine($"after the sequence: {State()}, at {Player.transform.position}");
            return 0;
        }

        static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            foreach (var _ in new[] { 1, 2, 3 })
            {
                var gate = Pass();
                output.WriteLine($"through {gate}: now in {SceneManager.GetActiveScene().name} at {Player.transform.position}, last exit {MonoGate.LastPassedGateExitName}");
            }
            output.WriteLine($"unlocked {GateUsageDataHandler.IsUnlocked("VillageForest")}, uses A {GateUsageDataHandler.GetUseCount("VillageForest_A")}, B {GateUsageDataHandler.GetUseCount("VillageForest_B")}");
            Run(Saver.Save());
            Object.DestroyImmediate(Saver.gameObject);
            Setup();
            output.WriteLine($"new session: unlocked {GateUsageDataHandler.IsUnlocked("VillageForest")}");
            Run(Saver.Load());
            output.WriteLine($"loaded: unlocked {GateUsageDataHandler.IsUnlocked("VillageForest")}, uses A {GateUsageDataHandler.GetUseCount("VillageForest_A")}, B {GateUsageDataHandler.GetUseCount("VillageForest_B")}");
            return 0;
        }
    }
}
