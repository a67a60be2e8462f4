// Creature perception: a slime's graph waits until it has recognized the player (its awareness building by the
// player's exposure while in range), breaks the awareness into its parts, and a lure of lower exposure is only noticed;
// out of range the awareness fades. A trap's collider lists the creatures of the asked kinds inside it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NodeCanvas.StateMachines;
using TalviNex.Creature;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a slime with a RecognitionController and a two-action graph, plus three scene things
    /// with CreaturePreference components, then reports the slime's awareness over time. The graph
    /// first waits for the highest recognized data that matches the player filter and stores it in
    /// "Data". It then breaks that data into ID, value, type and position variables. Moving Ellie
    /// away shows the awareness fading. A separate trap graph collects the creatures with the asked
    /// IDs inside a 5x5 box collider.
    /// </summary>
    public static class RecognitionJob
    {
        public static FSMOwner Slime;
        public static GameObject Ellie;

        /// <summary>
        /// The object stays inactive while its type filter and exposure are set, so the
        /// CreaturePreference starts with both in place.
        /// </summary>
        static GameObject Thing(string name, Vector3 at, CreaturePreference.TypeFilter type, float exposure)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = at;
            Rows.Set(go.AddComponent<CreaturePreference>(), "_type", type);
            go.GetComponent<CreaturePreference>().Exposure = exposure;
            go.SetActive(true);
            return go;
        }

        static GameObject Creature(string id, Vector3 at)
        {
            // Layer 8 is the layer Setup names "Entity"; each creature gets a circle collider and
            // a kind ID.
            var go = new GameObject(id, typeof(CircleCollider2D)) { layer = 8 };
            go.AddComponent<EntityKindIdentifier>().SetID(id);
            go.transform.position = at;
            return go;
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            LayerMask.SetLayerName(8, "Entity");
            // Ellie is a player at distance 2 with exposure 2, the lure is a board at distance 3
            // with exposure 0.5, and the droppings are a by-product at distance 6.
            Ellie = Thing("Ellie", new Vector3(2, 0, 0), CreaturePreference.TypeFilter.Player, 2f);
            Thing("Lure", new Vector3(0, 3, 0), CreaturePreference.TypeFilter.Board, 0.5f);
            Thing("Droppings", new Vector3(6, 0, 0), CreaturePreference.TypeFilter.ByProduct, 1f);
            var slime = Creature("Slime", Vector3.zero);
            slime.AddComponent<RecognitionController>();
            // Variables start empty: Data holds a RecognitionData built from null, and Type starts
            // as HalfRecognize.
            Slime = Start(slime, new object[] { "Data", new RecognitionData(null), "ID", "", "Value", 0f, "Type", RecognitionType.HalfRecognize, "At", Vector2.zero }, null,
                new CheckHighestRecognitionData { PreferenceFilter = CreaturePreference.TypeFilter.Player, RecognitionFilter = RecognitionController.RecognitionTypeFilter.Recognized, SaveDataAs = Var<RecognitionData>("Data") },
                new BreakRecognitionData { DataToBreak = Var<RecognitionData>("Data"), CreatureID = Var<string>("ID"), RecognitionValue = Var<float>("Value"), RecognitionType = Var<RecognitionType>("Type"), Position = Var<Vector2>("At") });
        }

        /// <summary>
        /// Sorted by creature ID; values shown to two decimals, FullRecognize as "recognized" and
        /// anything else as "noticed".
        /// </summary>
        public static string Aware() => string.Join(", ", Slime.GetComponent<RecognitionController>().RecognitionDatas.OrderBy(d => d.CreatureID)
            .Select(d => $"{d.CreatureID} {d.RecognitionValue:0.00} {(d.RecognitionType == RecognitionType.FullRecognize ? "recognized" : "noticed")}"));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            PlayerLoopRunner.RunSeconds(0.3f);
            output.WriteLine($"0.3 s: aware of [{Aware()}]; graph {(Slime.isRunning ? "waits in " + Slime.currentRootStateName : "done")}");
            PlayerLoopRunner.RunSeconds(0.3f);
            output.WriteLine($"0.6 s: aware of [{Aware()}]; graph {(Slime.isRunning ? "waits in " + Slime.currentRootStateName : "done")}: " +
                $"{Slime.Get<string>("ID")} {Slime.Get<RecognitionType>("Type")} at {Slime.Get<Vector2>("At")}, value {Slime.Get<float>("Value"):0.00}");
            // Moving Ellie to x 9 puts her well beyond the lure's distance, so her awareness
            // should fade over the following second.
            Ellie.transform.position = new Vector3(9, 0, 0);
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"Ellie walked off, 1 s later: aware of [{Aware()}]");
            // The trap box at the origin spans -2.5 to 2.5. The fox at (1, 1) and the slime at the
            // origin lie inside it, the fox at x 20 lies outside, and the mole is inside but is
            // not one of the asked IDs.
            Creature("Fox", new Vector3(1, 1, 0));
            Creature("Mole", new Vector3(-1, 0, 0));
            Creature("Fox", new Vector3(20, 0, 0));
            var trap = new GameObject("Trap", typeof(BoxCollider2D));
            trap.GetComponent<BoxCollider2D>().size = new Vector2(5, 5);
            var search = Start(trap, new object[] { "Found", new List<GameObject>() },
                new GetAllCreaturesInCollider { SearchCreatureIDs = new List<string> { "Fox", "Slime" }, IgnoreZ = true, SaveAs = Var<List<GameObject>>("Found") });
            // One frame lets the trap graph run its search.
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"in the trap, foxes and slimes: {string.Join(", ", search.Get<List<GameObject>>("Found").Select(g => $"{g.name} at {g.transform.position}"))}");
            return 0;
        }
    }
}
