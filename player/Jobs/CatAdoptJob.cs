// Adopting a befriended cat: the dialogue's check and adoption (token used up, friendship up), the cat's
// daily schedule rolled each night (one scene per letter time), the unhappiness score over nights without care and its
// signals (the icon over the cat), the cat spawned in its scene of the hour with the one-off event (waiting for the
// player) on the first visit of the day, then giving the cat up; the schedule and the score saved and loaded.
using System.Collections;
using System.IO;
using System.Linq;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using PixelCrushers.DialogueSystem;
using TalviNex.Cat;
using TalviNex.Friendship;
using TalviNex.Time;
using NodeCanvas.StateMachines;
using NodeCanvas.Framework;
using UnityEngine;
using static TalviNex.Cat.AdoptedCatScheduleData;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds the adoption setup for Milo and walks through adopting him, three nights, saving and
    /// loading, two visits to his day scene and giving him up, printing each stage.
    /// </summary>
    public static class CatAdoptJob
    {
        /// <summary>
        /// Bag is the player's inventory holding the adoption token, Signals collects every signal
        /// the give-up manager shows, and Icon is the renderer whose sprite name the printout
        /// reads; Setup assigns all three afresh.
        /// </summary>
        public static Inventory Bag;
        public static string Signals = "";
        public static SpriteRenderer Icon;

        public static void Setup()
        {
            // Day runs from 6:00 to 18:00 and Night from 18:00 to 6:00, so Night spans midnight.
            var letterTimes = Rows.Asset<LetterTimeSet>("CatLetterTimes", "_letterTimes", new object[] { new LetterTime("Day", 6, 0, 18, 0), new LetterTime("Night", 18, 0, 6, 0) });
            // Lazy cats spend the day in Garden or Kitchen with equal weight 0.5, and the night
            // always in Bedroom, with weight 1.
            var schedule = Rows.Asset<AdoptedCatScheduleData>("LazySchedule", "<LetterTimeSet>k__BackingField", letterTimes, "_timeScheduleDataList", new object[] {
                new TimeScheduleDataSet("Day", new[] { Place("Garden", 0.5f), Place("Kitchen", 0.5f) }),
                new TimeScheduleDataSet("Night", new[] { Place("Bedroom", 1f) }) });
            CatsJob.Setup();
            Player.Setup.Prefab("AdoptedCatScheduleManager", go =>
            {
                var manager = go.AddComponent<AdoptedCatScheduleManager>();
                Rows.Set(manager, "_scheduleDataWithCatPersonality", new object[] {
                    Rows.Make<AdoptedCatScheduleManager.ScheduleDataWithCatPersonality>("Personality", CatDataAsset.CatPersonality.Lazy, "CatScheduleData", schedule) });
                // The adopted-cat schedule starts as two empty entries.
                Rows.Set(manager, "_adoptedCatSchedule", new object[2]);
            });
            Player.Setup.Prefab("GiveUpCatManager", go =>
            {
                var manager = go.AddComponent<GiveUpCatManager>();
                // Unhappiness thresholds: 100 for the first signal, 200 for the second, 300 for
                // suggesting giving the cat up.
                Rows.Set(manager, "_firstUnhappySignalPoint", 100);
                Rows.Set(manager, "_secondUnhappySignalPoint", 200);
                Rows.Set(manager, "_suggetGiveUpPoint", 300);
            });
            var player = new GameObject("Player");
            // The player object is kept inactive until its inventory collection is in place, then
            // Initialize fills the Bag before the single adoption token is added.
            player.SetActive(false);
            Bag = player.AddComponent<Inventory>();
            Rows.Set(Bag, "m_ItemCollections", new System.Collections.Generic.List<ItemCollection> { new ItemCollection { Name = "Bag", Purpose = ItemCollectionPurpose.Main } });
            player.AddComponent<InventoryIdentifier>();
            player.SetActive(true);
            Bag.Initialize(true);
            Bag.AddItem(new ItemInfo(InventorySystemManager.GetItemDefinition("Cat_Adopt_Item"), 1));
            UIJobs.DefaultUI();
            new GameObject("CatAdoptSystem").AddComponent<CatAdoptSystem>();
            Manager.Get<AdoptedCatScheduleManager>().gameObject.AddComponent<AdoptedCatScheduleSaver>();
            Manager.Get<GiveUpCatManager>().gameObject.AddComponent<GiveUpCatDataSaver>();
            Signals = "";
            var icon = new GameObject("UnhappySignal");
            icon.SetActive(false);
            Icon = icon.AddComponent<SpriteRenderer>();
            Rows.Set(icon.AddComponent<UnhappySignalPlayer>(), "_signalSpriteRenderer", Icon);
            // Each stage gets its own 1×1 white sprite named after its field with the underscores
            // trimmed, so "_suggestGiveUpSprite" becomes "suggestGiveUpSprite", and the printed
            // icon name shows which stage is showing.
            foreach (var field in new[] { "_firstUnhappySignalSprite", "_secondUnhappySignalSprite", "_suggestGiveUpSprite" })
            {
                var sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 1, 1), Vector2.zero);
                sprite.name = field.Trim('_');
                Rows.Set(icon.GetComponent<UnhappySignalPlayer>(), field, sprite);
            }
            icon.SetActive(true);
            // Each signal is appended as its state plus " (seen)" when flagged, ending with "; ",
            // so the Signals line lists them in the order they fired.
            Manager.Get<GiveUpCatManager>().OnShowCatStateSignal += (state, seen) => Signals += $"{state}{(seen ? " (seen)" : "")}; ";
            // Milo is befriended to the top: max level data, friendship two levels under the table's maximum.
            var milo = CatDataManager.GetCatData("Milo");
            milo.IsUnlocked = true;
            milo.IsMaxLevel = true;
            FriendshipHandler.SetFriendshipLevel("Milo", 2);
            FriendshipHandler.SetFriendshipPoint("Milo", 5);
            // One frame lets the newly added systems start before Run uses them.
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>
        /// An empty state machine that only carries a name, so the printout can tell which schedule
        /// the cat was given.
        /// </summary>
        static FSM Fsm(string name)
        {
            var fsm = ScriptableObject.CreateInstance<FSM>();
            fsm.name = name;
            return fsm;
        }

        /// <summary>
        /// One schedule entry for a scene and weight, always unlocked, written through its
        /// auto-property backing fields.
        /// </summary>
        static TimeScheduleData Place(string scene, float weight) => Rows.Make<TimeScheduleData>("<SceneName>k__BackingField", scene, "<Weight>k__BackingField", weight, "_alwaysUnlocked", true);

        /// <summary>One night: the sleep's fade-out runs every coroutine waiting on it (schedule re-roll, unhappiness update).</summary>
        public static void Night()
        {
            // done is set only after the fade-out routine has finished, and RunUntil keeps running
            // frames until then, with 100 as its second argument.
            var done = false;
            GlobalCoroutineRunner.StartCoroutine(Wrap(SleepCoroutineEvent.Coroutine_OnBeginFadeOut.Invoke(), () => done = true));
            PlayerLoopRunner.RunUntil(() => done, 100);
        }

        /// <summary>
        /// Yields to the routine until it finishes, then calls done.
        /// </summary>
        static IEnumerator Wrap(IEnumerator routine, System.Action done) { yield return routine; done(); }

        /// <summary>
        /// Formats the scene currently selected for Day and for Night; Run compares this string
        /// before and after loading.
        /// </summary>
        public static string Schedule()
        {
            var manager = Manager.Get<AdoptedCatScheduleManager>();
            return $"Day {manager.GetCurrentLetterTimeSelectedScene("Day")}, Night {manager.GetCurrentLetterTimeSelectedScene("Night")}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The seed comes from the first argument or defaults to 1; it decides the Garden or
            // Kitchen roll for Day.
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 1);
            // Coco is checked against Milo, the cat Setup befriended to the top.
            output.WriteLine($"can adopt Coco: {Cat.Utility.CheckCanAdoptCat("Coco")}; can adopt Milo: {Cat.Utility.CheckCanAdoptCat("Milo")}");
            Cat.Utility.AdoptCat();
            // The token count, friendship level and max-level flag are printed right after
            // adoption, followed by a second adoption check.
            output.WriteLine($"adopted {CatDataManager.AdoptedCatID}: tokens left {Bag.GetItemCount(InventorySystemManager.GetItemDefinition("Cat_Adopt_Item"))}, friendship level {FriendshipHandler.GetFriendshipLevel("Milo")}, max level data {CatDataManager.GetCatData("Milo").IsMaxLevel}; can adopt again: {Cat.Utility.CheckCanAdoptCat("Milo")}");
            var giveUp = Manager.Get<GiveUpCatManager>();
            giveUp.InitializeOnLoad();
            // 20:00 falls inside the Night letter time, so every night below starts in the Bedroom
            // slot.
            TimeManager.SetCurrentHourAndMinute(20, 0);
            for (int night = 1; night <= 3; night++)
            {
                // Each night re-rolls the schedule and updates unhappiness, and only then does
                // ShowCatStateSignal report the state for that night.
                Night();
                giveUp.ShowCatStateSignal();
                output.WriteLine($"night {night}: schedule {Schedule()} (now {Manager.Get<AdoptedCatScheduleManager>().GetCurrentTimeInSelectedLetterTimeSet()}), unhappiness {giveUp.CurrentUnhappyPoint}, state {giveUp.CurrentState}, icon {(Icon.enabled ? Icon.sprite.name : "hidden")}");
            }
            giveUp.CheckCatStateSignal();
            // A petting and a play action are done before saving, so night 4 below shows
            // unhappiness after care.
            FriendshipHandler.PerformFriendshipAction("Milo", "Interaction_Low_A");
            FriendshipHandler.PerformFriendshipAction("Milo", "PlayingAtToy");
            // Both savers save here, before night 4, so the load below returns the schedule and
            // score as they stood at this point.
            foreach (var saver in new Save.AbstractMonoSavable[] { Manager.Get<AdoptedCatScheduleManager>().GetComponent<AdoptedCatScheduleSaver>(), giveUp.GetComponent<GiveUpCatDataSaver>() }) CatsJob.Run(saver.Save());
            var saved = Schedule();
            // Night 4 re-rolls the schedule after the save, which lets the "same as saved" check
            // show whether loading restored it.
            Night();
            output.WriteLine($"night 4 (petted and played): unhappiness {giveUp.CurrentUnhappyPoint}, state {giveUp.CurrentState}");
            foreach (var saver in new Save.AbstractMonoSavable[] { Manager.Get<AdoptedCatScheduleManager>().GetComponent<AdoptedCatScheduleSaver>(), giveUp.GetComponent<GiveUpCatDataSaver>() }) CatsJob.Run(saver.Load());
            output.WriteLine($"loaded: schedule {Schedule()} (same as saved: {Schedule() == saved}), unhappiness {giveUp.CurrentUnhappyPoint}, state {giveUp.CurrentState}");
            output.WriteLine("signals: " + Signals + $"icon {(Icon.enabled ? Icon.sprite.name : "hidden")}");
            // The adopted cat's scene by day, with its spawner and the one-off "wait for the player" event.
            TimeManager.SetCurrentHourAndMinute(10, 0);
            var dayScene = Manager.Get<AdoptedCatScheduleManager>().GetCurrentLetterTimeSelectedScene("Day");
            // Whenever the day scene loads, its builder sets up an inactive spawner with a default
            // "Wander" schedule and a Day-only "WaitForPlayer" one-off schedule, then activates
            // it.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder(dayScene, scene =>
            {
                var spawner = new GameObject("AdoptedCatSpawner");
                spawner.SetActive(false);
                Rows.Set(spawner.AddComponent<AdoptedCatSpawner>(), "_sceneName", dayScene);
                var oneTime = spawner.AddComponent<OneTimeCatScheduleController>();
                Rows.Set(oneTime, "_adoptedCatSpawner", spawner.GetComponent<AdoptedCatSpawner>());
                Rows.Set(oneTime, "_defaultSchedule", Fsm("Wander"));
                oneTime.OneTimeSchedules = new IOneTimeCatSchedule[] { Rows.Make<WaitingPlayerOneTimeCatSchedule>("<OneTimeScheduleFSM>k__BackingField", Fsm("WaitForPlayer"),
                    "<LetterTime>k__BackingField", "Day", "<AdoptedCatSpawner>k__BackingField", spawner.GetComponent<AdoptedCatSpawner>()) };
                spawner.SetActive(true);
            });
            // Two visits at the same hour show the first-visit one-off schedule against a repeat
            // visit on the same day.
            for (int visit = 1; visit <= 2; visit++)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(dayScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
                PlayerLoopRunner.RunFrames(3);
                // Only a cat inside the day scene counts; if there is none, the line prints "none"
                // and "-".
                var spawned = Object.FindObjectsOfType<CatController>().FirstOrDefault(c => c.gameObject.scene.name == dayScene);
                output.WriteLine($"visit {visit} to {dayScene} at 10:00: cat {(spawned ? spawned.name : "none")}, first schedule {(spawned ? spawned.CatFSMOwner.blackboard.GetVariableValue<FSM>("FirstCatScheduleFSM")?.name : "-")}");
                // Three frames after unloading, the scene is gone before the next visit loads it
                // again.
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(dayScene);
                PlayerLoopRunner.RunFrames(3);
            }
            // The printout afterwards checks the adoption flag, Milo's friendship data, the
            // give-up count through a Lua call, and the schedule that remains.
            CatDataManager.GiveUpAdoptedCat();
            output.WriteLine($"given up: adopted {CatDataManager.HasAdoptedCat}, Milo level {FriendshipHandler.GetFriendshipLevel("Milo")}, max level data {CatDataManager.GetCatData("Milo").IsMaxLevel}, " +
                $"give-ups (Lua) {Lua.Run("return GetGiveUpCount(\"Milo\")").AsString}, schedule '{Schedule()}'");
            return 0;
        }
    }
}
