// Jobs (040, 043): dialogue commands run as the game's dialogue runs them: each step is a line of a conversation started
// on the dialogue manager (which holds the game's Lua functions), its sequence and Lua script played, and the job prints
// what the commands left in the scene once the line ended.
// sequencer-moves: an NPC and the player moved into the forest scene onto markers (MoveScene, PlayerMoveScene,
// TeleportNPCWithTag), the player teleported to a point and into the forest level by a code read from Lua ($ parameters),
// the player's height set by number and by marker; an NPC that is not there is skipped.
using System.Collections.Generic;
using System.IO;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class DialogueCommandsJob
    {
        static int _id = 4000;

        /// <summary>The dialogue manager's object: the Dialogue System controller and the game's Lua functions.</summary>
        public static DialogueSystemController Manager()
        {
            var existing = Object.FindObjectOfType<DialogueSystemController>();
            if (existing) return existing;
            var go = new GameObject("Dialogue Manager");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<CustomDialogueLuaFunctions>();
            return go.AddComponent<DialogueSystemController>();
        }

        /// <summary>Ends the job: the dialogue manager goes (the next job's scene brings its own).</summary>
        public static List<string> Done(List<string> lines)
        {
            Object.DestroyImmediate(Manager().gameObject);
            return lines;
        }

        /// <summary>A character as the game's prefabs hold it: with its effects, which restart after a teleport.</summary>
        public static GameObject Character(string name, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.SetActive(false);
#pragma warning disable CS0618
            UIJobs.Add<TalviNex.EntityEnvironmentVFX.Effects.EntityPrefabEffector>(go, "_commonWaterSurfaceEffect", UIJobs.Child(go, "Ripples"),
                "_flowerWaterSurfaceEffect", UIJobs.Child(go, "Petals"), "_excludeParticleSystems", new ParticleSystem[0]);
#pragma warning restore CS0618
            go.SetActive(true);
            return go;
        }

        /// <summary>Says one line (no text) with <paramref name="sequence"/> and <paramref name="script"/>, with the
        /// <paramref name="conversant"/>; runs frames until the conversation ends (at most <paramref name="seconds"/>).</summary>
        public static string Say(string sequence, string script = "", float seconds = 5f, Transform conversant = null)
        {
            var manager = Manager();
            var id = ++_id;
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            var conversation = new Conversation(id, "Line " + id);
            conversation.dialogueEntries.Add(new DialogueEntry(id, 0, 0, 0, "", sequence) { isRoot = true, userScript = script });
            database.conversations.Add(conversation);
            DialogueManager.AddDatabase(database);
            manager.StartConversation("Line " + id, null, conversant);
            var end = UnityEngine.Time.unscaledTime + seconds;
            while (manager.isConversationActive && UnityEngine.Time.unscaledTime < end) PlayerLoopRunner.Frame();
            return manager.isConversationActive ? "still running" : "done";
        }

        /// <summary>Runs the Lua <paramref name="code"/> as a line's script and returns what it left in Variable["Result"].</summary>
        public static string Lua(string code)
        {
            DialogueLua.SetVariable("Result", "-");
            Say("", code);
            return DialogueLua.GetVariable("Result").AsString;
        }

        static int Print(List<string> lines, TextWriter output)
        {
            foreach (var line in lines) output.WriteLine(line);
            return 0;
        }

        public static List<string> Moves()
        {
            Boot.Start("Village", scene =>
            {
                Character("Mira");
                Character("Tom");
                new GameObject("Well").transform.position = new Vector3(3, 4, 0);
            });
            SceneManager.RegisterSceneBuilder("Forest", scene =>
            {
                new GameObject("Environment");
                new GameObject("ForestGate").transform.position = new Vector3(10, -2, 0);
                new GameObject("Stump").transform.position = new Vector3(7, 5, 0);
            });
            foreach (var old in Resources.LoadAll<GameLevel>("GameLevels")) Resources.Unregister("GameLevels/" + old.name);
            Resources.Register("GameLevels/Forest", Rows.Asset<GameLevel>("Forest", "_startupScenes", new object[] { "Forest" }));
            Rows.Set(typeof(GameLevelGetter), "_levels", null);
            DialogueLua.SetVariable("Destination", "Forest");
            // The player, Ellie, stands in the game's own scene, which outlives the levels.
            var player = Character("Ellie", typeof(Rigidbody2D));
            player.tag = "Player";
            Object.DontDestroyOnLoad(player);
            var lines = new List<string>();
            string At(string name) { var go = GameObject.Find(name); return go ? $"{go.name} in {go.scene.name} at ({go.transform.position.x}, {go.transform.position.y})" : name + " gone"; }
            string Scenes()
            {
                var names = new List<string>();
                for (int i = 0; i < SceneManager.sceneCount; i++) names.Add(SceneManager.GetSceneAt(i).name);
                return "scenes " + string.Join(", ", names);
            }
            void Step(string sequence, System.Func<string> state) => lines.Add($"{sequence}: {Say(sequence)}; {state()}");
            Step("MoveScene(Mira, Forest, Stump)", () => $"{At("Mira")}; {Scenes()}");
            Step("TeleportNPCWithTag(Tom, Forest, ForestGate)", () => At("Tom"));
            Step("MoveScene(Nobody, Forest, Stump)", Scenes);
            Step("SetPlayerPositionY(2.5)", () => At("Ellie"));
            Step("SetPlayerPositionY(Well)", () => At("Ellie"));
            Step("TeleportPlayer(Village, 1, 1)", () => $"{At("Ellie")}; {Scenes()}");
            Step("PlayerMoveScene(Forest, Stump)", () => $"{At("Ellie")}; {Scenes()}");
            Step("TeleportPlayer(Village, -4, 2)", () => $"{At("Ellie")}; {Scenes()}");
            Step("TeleportPlayerCharacter($Variable[\"Destination\"], ForestGate)", () => $"{At("Ellie")}; {Scenes()}; HUD shown {HUDVisibilityController.IsShowed(HUDType.Basic)}");
            Step("TeleportPlayerCharacter(Forest, 6, 3, false)", () => At("Ellie"));
            return Done(lines);
        }

        public static int Moves(string[] args, TextReader input, TextWriter output) => Print(Moves(), output);
    }
}
