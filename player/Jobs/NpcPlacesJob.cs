// Where a scheduled villager is while the player is elsewhere: each game minute the estimate moves its last
// position toward the schedule's goal (through the gate to the next scene), and when the scene it is in is loaded the
// villager is spawned there, on its path; the chosen schedules are saved, and a villager removed from its scene hands its
// place back to its selector.
using System.IO;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using Pathfinding;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class NpcPlacesJob
    {
        public static PositionLerpExecuter Baker;

        static BehaviourTree Goal(string scene, string point)
        {
            var graph = ScriptableObject.CreateInstance<BehaviourTree>();
            graph.blackboard.AddVariable("RegionName", typeof(string)).value = scene;
            graph.blackboard.AddVariable("TargetName", typeof(string)).value = point;
            return graph;
        }

        static SceneInfo.PointInfo Point(string name, Vector3 at) => new SceneInfo.PointInfo { Name = name, Position = at };

        /// <summary>The village (home at the origin, the shop's door at x 10) and the shop (entered at its origin, the counter
        /// at x 4); the baker goes to the counter by day and home by night, 0.5 units a minute.</summary>
        public static void Setup()
        {
            Boot.Start(null, null);
            new GameObject("Pathfinder").AddComponent<AstarPath>();
            Resources.Unregister("GlobalSceneInfoContainer");
            Resources.Register("GlobalSceneInfoContainer", Rows.Asset<GlobalSceneInfoContainer>("GlobalSceneInfoContainer", "_sceneInfos", new object[] {
                new SceneInfo { Name = "Village", Gates = { new GateInfo("Shop", new Vector3(10, 0, 0), Vector3.zero, "ShopDoor") }, Points = { Point("Home", Vector3.zero) } },
                new SceneInfo { Name = "Shop", Gates = { new GateInfo("Village", Vector3.zero, new Vector3(10, 0, 0), "Exit") }, Points = { Point("Counter", new Vector3(4, 0, 0)) } } }));
            Rows.Set(typeof(GlobalSceneInfoContainer), "_instance", null);
            var npc = new GameObject("NPC_Baker", typeof(Seeker));
            PlayerLoopRunner.MakeAsset(npc);
            var schedule = Rows.Asset<ScheduleContainer>("BakerSchedule", "NpcGameObject", npc, "NpcKey", "NPC_Baker", "UnitPerMinute", 0.5f, "StartSceneName", "Village", "StartPointName", "Home",
                "SchedulesByTime", new object[] { new BehaviorTreeForSchedule { TimeID = "Day", SelectableSchedule = new[] { Goal("Shop", "Counter") } },
                    new BehaviorTreeForSchedule { TimeID = "Night", SelectableSchedule = new[] { Goal("Village", "Home") } } });
            var letterTimes = Rows.Asset<LetterTimeSet>("LetterTimes", "_letterTimes", new object[] { new LetterTime("Day", 6, 0, 18, 0), new LetterTime("Night", 18, 0, 6, 0) });
            Rows.Set(GameplayIngredients.Manager.Get<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle", new object[] {
                new GlobalVariableMetadata { Use = true, InitialValue = new GlobalVariableData { ValueType = GlobalVariableData.Type.Boolean, BoolValue = true } } }));
            GlobalVariable.Reset();
            TimeManager.SetCurrentHourAndMinute(8, 0);
            var selector = new GameObject("Baker_ScheduleSelector");
            Baker = selector.AddComponent<PositionLerpExecuter>();
            Baker.ScheduleContainer = schedule;
            Baker.LetterTimes = letterTimes;
            Baker.SelectedScheduleIndex = new System.Collections.Generic.List<int> { 0, 0 };
            Rows.Set(Baker, "ActivateNpcGlobalId", 1);
            Rows.Set(Baker, "_dataForLerpPosition", Rows.Make<DataForLerpPosition>("LastPositionData", new PositionData(), "GoalPositionData", new PositionData()));
            SceneManager.RegisterSceneBuilder("Shop", scene => new GameObject("Root"));
            PlayerLoopRunner.RunFrames(1);
        }

        public static string Where() => $"{Baker.LastPosition.SceneName} {Baker.LastPosition.Position.x:0.#}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            void At(int h, int m, string note = "")
            {
                TimeManager.SetCurrentHourAndMinute(h, m);
                PlayerLoopRunner.RunFrames(3);
                var spawned = GameObject.Find("NPC_Baker");
                output.WriteLine($"{h:00}:{m:00}{note} baker at {Where()}; in a loaded scene: {(spawned ? $"{spawned.scene.name} x {spawned.transform.position.x:0.#} under {spawned.transform.parent?.name}" : "no")}");
            }
            At(8, 10);
            At(8, 30);
            SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
            PlayerLoopRunner.RunFrames(2);
            At(8, 32, " (shop loaded)");
            At(9, 0);
            Object.Destroy(GameObject.Find("NPC_Baker"));
            At(18, 30, " (night: home)");
            // The selector stands in the Gameplay scene: its saver keeps the chosen schedules under its unique ID, and a villager
            // removed from a loaded scene hands its place back to it; the player's scene change is seen once.
            SceneManager.MoveGameObjectToScene(Baker.gameObject, SceneManager.CreateScene("Gameplay"));
            var saver = Baker.gameObject.AddComponent<SelectedScheduleSaver>();
            PlayerLoopRunner.RunFrames(1);
            saver.Save();
            Baker.SelectedScheduleIndex = new System.Collections.Generic.List<int> { 1, 1 };
            saver.Load();
            output.WriteLine($"schedule choice saved as [0, 0], changed to [1, 1], loaded: [{string.Join(", ", Baker.SelectedScheduleIndex)}]");
            var ellie = new GameObject("Ellie");
            var moves = 0;
            var watcher = new GameObject("MoveSceneEvent").AddComponent<MoveSceneEvent>();
            watcher.Player = ellie;
            watcher.OnCharacterMoveSuccess.AddListener(() => moves++);
            var baker = new GameObject("NPC_Baker");
            baker.AddComponent<DestroyedPositionApplier>();
            var shop = SceneManager.GetSceneByName("Shop");
            SceneManager.MoveGameObjectToScene(baker, shop);
            baker.transform.position = new Vector3(7, 0, 0);
            PlayerLoopRunner.RunFrames(2);
            SceneManager.MoveGameObjectToScene(ellie, shop);
            baker.SetActive(false);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"the player walks into the shop (scene changes seen {moves}) and the baker at x 7 leaves it: baker at {Where()}");
            return 0;
        }
    }
}
