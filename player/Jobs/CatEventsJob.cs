// The adopted cat's one-off daily events in its scene of the day (the living room by day), in the order the
// scene holds them: fetch an item (friendship 3 and a max-level cat: the cat goes to its spot and drops a random item),
// sleep on a placed bed (a prop of the bed subcategory in the room), wait for the player (always). The first visit picks
// the first event whose condition holds; each sleep in the scene clears the played flags and picks again, and the cat
// plays it when it wakes; the played flags and times are saved and loaded.
using System.Collections;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Cat;
using TalviNex.GridBuildingSystem;
using TalviNex.Time;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using UnityEngine;
using UnityEngine.SceneManagement;
using static TalviNex.Cat.AdoptedCatScheduleData;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup must run before Run: it registers the drop prefab Build loads, the day schedule that
    /// sends the cat here and the scene builder.
    /// </summary>
    public static class CatEventsJob
    {
        /// <summary>
        /// One name serves as the day place, the spawner's scene, the builder key and the filter in
        /// Cat(), so all four must agree.
        /// </summary>
        const string Scene = "LivingRoom";
        /// <summary>
        /// Only CatBed gets this subcategory; the sofa that Build always places gets "sofas", so
        /// the first visit finds no bed.
        /// </summary>
        const string BedSubcategory = "9a512731794c51947b10f498bf888736";
        /// <summary>
        /// Replaced by Build on every load of the scene and handed to the bed schedule as its grid
        /// space; Prop parents to it, so a reload starts without any bed placed before.
        /// </summary>
        public static GameObject Room;

        public static void Setup()
        {
            // The room's furniture under the props' label, which the boot loads.
            foreach (var prop in new[] { Rows.Asset<PropData>("CatBed", "ID", "CatBed", "SubCategoryGUID", BedSubcategory), Rows.Asset<PropData>("Sofa", "ID", "Sofa", "SubCategoryGUID", "sofas") })
                UnityEngine.AddressableAssets.Addressables.Register(prop.ID, prop, PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            CatAdoptJob.Setup();
            Player.Setup.Notifications();
            // Day runs from 6:00 to 18:00 and Night from 18:00 to 6:00, so the 10:00, 07:00 and
            // 15:00 clocks in Run all fall in Day, where the three one-off schedules live.
            var letterTimes = Rows.Asset<LetterTimeSet>("HomeLetterTimes", "_letterTimes", new object[] { new LetterTime("Day", 6, 0, 18, 0), new LetterTime("Night", 18, 0, 6, 0) });
            TimeScheduleData Place(string scene) => Rows.Make<TimeScheduleData>("<SceneName>k__BackingField", scene, "<Weight>k__BackingField", 1f, "_alwaysUnlocked", true);
            var schedule = Rows.Asset<AdoptedCatScheduleData>("HomeSchedule", "<LetterTimeSet>k__BackingField", letterTimes, "_timeScheduleDataList", new object[] {
                new TimeScheduleDataSet("Day", new[] { Place(Scene) }), new TimeScheduleDataSet("Night", new[] { Place("Bedroom") }) });
            // Only the Lazy personality gets a schedule here.
            Rows.Set(GameplayIngredients.Manager.Get<AdoptedCatScheduleManager>(), "_scheduleDataWithCatPersonality", new object[] {
                Rows.Make<AdoptedCatScheduleManager.ScheduleDataWithCatPersonality>("Personality", CatDataAsset.CatPersonality.Lazy, "CatScheduleData", schedule) });
            // Assigned only inside the Build callback; the registration below reads it after Build
            // returns.
            GameObject prefab = null;
            PlayerLoopRunner.Build(() =>
            {
                prefab = new GameObject("DropObject");
                Rows.Set(prefab.AddComponent<DropItem>(), "_icon", prefab.AddComponent<SpriteRenderer>());
                PlayerLoopRunner.MakeAsset(prefab);
            });
            Resources.Unregister("ItemObjectPrefabs/DropObject");
            // Build loads the dropper's prefab from this same path, so the two strings must match.
            Resources.Register("ItemObjectPrefabs/DropObject", prefab);
            OneTimeScheduleSharedData.ResetData();
            TalviNex.Cat.Utility.CheckCanAdoptCat("Milo");
            TalviNex.Cat.Utility.AdoptCat();
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 2, 10, 0, 0));
            // The fade-out rolls the schedule, here before the room exists, so the cat has a place
            // when Run loads the scene.
            Step(SleepCoroutineEvent.Coroutine_OnBeginFadeOut);
            SceneManager.RegisterSceneBuilder(Scene, Build);
        }

        /// <summary>
        /// Cat() reports schedules by this name, so the names are what the output tells apart.
        /// </summary>
        static FSM Fsm(string name)
        {
            var fsm = ScriptableObject.CreateInstance<FSM>();
            fsm.name = name;
            return fsm;
        }

        /// <summary>
        /// The object stays inactive while the PropObject's fields are set, so its Awake and
        /// OnEnable see the child 0.5 units up and the ID; Room must already be set, so call this
        /// only after Build.
        /// </summary>
        public static PropObject Prop(string id, Vector3 position)
        {
            var prop = Player.Setup.Obj(id, Room.transform);
            prop.SetActive(false);
            prop.transform.position = position;
            var child = Player.Setup.Obj("Child", prop.transform);
            child.transform.localPosition = new Vector3(0, 0.5f, 0);
            var propObject = UIJobs.Add<PropObject>(prop, "ChildTransform", child.transform, "<PropId>k__BackingField", id);
            prop.SetActive(true);
            return propObject;
        }

        /// <summary>
        /// Each holder object stays inactive until its fields are set; the fetch spot and the
        /// dropper share the point (6, 2), so the cat stands where the items fall.
        /// </summary>
        static void Build(UnityEngine.SceneManagement.Scene scene)
        {
            Room = new GameObject("Room");
            Prop("Sofa", new Vector3(1, 1, 0));
            var spot = new GameObject("FetchSpot").transform;
            spot.position = new Vector3(6, 2, 0);
            var tree = new GameObject("CatDropper");
            tree.SetActive(false);
            tree.transform.position = new Vector3(6, 2, 0);
            // Zero-size bounds leave no spread: every item starts from the same point.
            var fall = UIJobs.Add<ItemVerticalDropAnimation>(tree, "_spawnBounds", new Bounds(new Vector3(0, 1, 0), Vector3.zero), "_targetHeight", 0f);
            var dropper = UIJobs.Add<ItemDropper>(tree, "dropAnimation", fall, "_dropItemPrefab", Resources.Load<DropItem>("ItemObjectPrefabs/DropObject"), "_onDropComplete", new UnityEngine.Events.UnityEvent());
            tree.SetActive(true);
            var go = new GameObject("AdoptedCatSpawner");
            go.SetActive(false);
            var spawner = go.AddComponent<AdoptedCatSpawner>();
            Rows.Set(spawner, "_sceneName", Scene);
            var controller = go.AddComponent<OneTimeCatScheduleController>();
            Rows.Set(controller, "_adoptedCatSpawner", spawner);
            Rows.Set(controller, "_defaultSchedule", Fsm("Wander"));
            // CatsJob.Tuna and CatsJob.Milk are static fields set by CatsJob.Setup; they stay null
            // if it hasn't run.
            var group = Rows.Make<FetchItemOneTimeCatSchedule.FetchItemDefinitionGroup>("GroupWeight", 1, "ItemDefinitions", new[] { CatsJob.Tuna, CatsJob.Milk });
            // Events are tried in array order, so reordering changes which one wins when several
            // conditions hold.
            controller.OneTimeSchedules = new IOneTimeCatSchedule[] {
                Rows.Make<FetchItemOneTimeCatSchedule>("<OneTimeScheduleFSM>k__BackingField", Fsm("FetchItem"), "<LetterTime>k__BackingField", "Day", "<AdoptedCatSpawner>k__BackingField", spawner,
                    "_catPosition", spot, "_itemDropper", dropper, "<FetchItemGroup>k__BackingField", new object[] { group }),
                Rows.Make<UseBedOneTimeCatSchedule>("<OneTimeScheduleFSM>k__BackingField", Fsm("SleepOnBed"), "<LetterTime>k__BackingField", "Day", "<AdoptedCatSpawner>k__BackingField", spawner, "_gridSpaceObject", Room),
                Rows.Make<WaitingPlayerOneTimeCatSchedule>("<OneTimeScheduleFSM>k__BackingField", Fsm("WaitForPlayer"), "<LetterTime>k__BackingField", "Day", "<AdoptedCatSpawner>k__BackingField", spawner) };
            go.SetActive(true);
        }

        /// <summary>
        /// Unity runs the yielded routine to its end before done is called.
        /// </summary>
        static IEnumerator Wrap(IEnumerator routine, System.Action done) { yield return routine; done(); }

        /// <summary>
        /// Pumps the player loop until the wrapped routine reports done, with 100 as the cap; at
        /// the cap Step returns anyway.
        /// </summary>
        static void Step(Utilities.CoroutineEvent.CoroutineEvent step)
        {
            var done = false;
            GlobalCoroutineRunner.StartCoroutine(Wrap(step.Invoke(), () => done = true));
            PlayerLoopRunner.RunUntil(() => done, 100);
        }

        /// <summary>A night's sleep in the scene: fade-out (schedule roll, one-off pick), the morning's clock, fade-in (the cat wakes into it).</summary>
        public static void Sleep(GameDateTime morning)
        {
            Step(SleepCoroutineEvent.Coroutine_OnBeginFadeOut);
            // Moved after the fade-out, so the roll and the pick see the old time and the wake
            // sees the morning.
            TimeManager.SetCurrentTime(morning);
            Step(SleepCoroutineEvent.Coroutine_OnEndFadeOut);
            Step(SleepCoroutineEvent.Coroutine_OnBeginFadeIn);
            // Lets the woken cat start its event before the caller reads Cat() or Drops().
            PlayerLoopRunner.RunSeconds(1);
        }

        /// <summary>
        /// Returns "no cat" when the scene holds none; an unset schedule variable prints as a blank
        /// name.
        /// </summary>
        public static string Cat()
        {
            var cat = Object.FindObjectsOfType<CatController>().FirstOrDefault(c => c.gameObject.scene.name == Scene);
            if (!cat) return "no cat";
            var p = cat.transform.position;
            return $"schedule {cat.CatFSMOwner.blackboard.GetVariableValue<FSM>("FirstCatScheduleFSM")?.name}, at ({p.x:0.####}, {p.y:0.####}) under {cat.transform.parent?.name ?? "-"}";
        }

        /// <summary>
        /// A key ending in ".UseBedOneTimeCatSchedule" prints as "UseBed played" or "UseBed not
        /// played", followed by its last played time.
        /// </summary>
        public static string Played() => string.Join(", ", OneTimeScheduleSharedData.OneTimeScheduleDatas.OrderBy(x => x.Key)
            .Select(x => $"{x.Key.Split('.').Last().Replace("OneTimeCatSchedule", "")} {(x.Value.IsPlayed ? "played" : "not played")} {x.Value.LastPlayedGameDateTime}"));

        public static string Drops() => string.Join(", ", Object.FindObjectsOfType<DropItem>().Where(d => d.gameObject.activeInHierarchy)
            .Select(d => $"{d.Amount} {d.Item.name} at ({d.transform.position.x:0.####}, {d.transform.position.y:0.####})"));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 1);
            SceneManager.LoadScene(Scene, LoadSceneMode.Additive);
            PlayerLoopRunner.RunFrames(3);
            output.WriteLine($"day 1, 10:00, no bed, Milo level {Friendship.FriendshipHandler.GetFriendshipLevel("Milo")} not max: {Cat()}; played: {Played()}");
            // Placed after the load because Prop needs Room, and before the sleep so the
            // fade-out's pick sees the bed.
            Prop("CatBed", new Vector3(3, 1, 0));
            Sleep(new GameDateTime(1000, 1, 3, 7, 0, 0));
            output.WriteLine($"a bed placed, slept in the room, day 2, 07:00: {Cat()}; played: {Played()}");
            CatDataManager.GetCatData("Milo").IsMaxLevel = true;
            Sleep(new GameDateTime(1000, 1, 4, 7, 0, 0));
            output.WriteLine($"Milo at max level, day 3, 07:00: {Cat()}; dropped: {Drops()}; played: {Played()}");
            // Its Save and Load iterators are drained at once by CatsJob.Run, with no frames in
            // between.
            var saver = new GameObject("OneTimeScheduleSaver").AddComponent<OneTimeScheduleSaver>();
            CatsJob.Run(saver.Save());
            // Cleared between the two, so the next line shows only what Load restored.
            OneTimeScheduleSharedData.ResetData();
            CatsJob.Run(saver.Load());
            output.WriteLine($"saved, cleared and loaded: {Played()}");
            // The reload runs Build again: the new Room has the sofa but not the earlier bed.
            SceneManager.UnloadSceneAsync(Scene);
            PlayerLoopRunner.RunFrames(3);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 4, 15, 0, 0));
            SceneManager.LoadScene(Scene, LoadSceneMode.Additive);
            PlayerLoopRunner.RunFrames(3);
            output.WriteLine($"back in the room at 15:00 the same day (no bed in the new room): {Cat()}");
            return 0;
        }
    }
}
