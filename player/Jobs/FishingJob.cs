// Fish at a fishing zone (day/night pools, a bait's probability table), record the catches, claim the
// encyclopedia rewards through their Lua functions, and save/load the records.
using System.Collections;
using System.IO;
using System.Linq;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using PixelCrushers.DialogueSystem;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds an inventory database of three fish, a pond zone whose pool mixes them, a bait whose
    /// item carries its own probability table, a record manager with a saver, and the Lua function
    /// host. Run casts at noon and at 22:00 with and without bait, prints the records, and claims
    /// rewards through Lua until none is left. It then saves, empties the record dictionary and
    /// loads it back, so the printed records are the loaded ones. Last it builds a festival lake
    /// whose pool selector switches pools on a global variable, and casts there with the variable
    /// off and on.
    /// </summary>
    public static class FishingJob
    {
        public static FishingZone Zone;
        public static FishDataAsset Carp, Eel, Boot_;
        public static ItemInfo Bait;

        /// <summary>
        /// Registration lets the inventory manager resolve the definition, and every item this job
        /// makes goes through here.
        /// </summary>
        static ItemDefinition Define(string name, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category);
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        /// <summary>
        /// Each fish creates four definitions from its name. For example, Carp gives Carp,
        /// GoldenCarp as the variant, and CarpTrophy and CarpCrown as the normal and variant
        /// rewards. The size range is 10 to 30, and the variant goal score is always 1.
        /// </summary>
        static FishDataAsset Fish(string name, ItemCategory c, FishType type, FishGrade grade, FishAppearanceTime time, int goal) =>
            Rows.Asset<FishDataAsset>(name, "Type", type, "Grade", grade, "AppearanceTime", time, "Item", Define(name, c), "_variantItem", Define("Golden" + name, c),
                "_sizeRange", new Vector2(10, 30), "_normalGoalScore", goal, "_variantGoalScore", 1, "_normalRewardItem", Define(name + "Trophy", c), "_variantRewardItem", Define(name + "Crown", c));

        /// <summary>The fish data: Carp, Eel and an old boot, each with its item, variant and rewards.</summary>
        public static FishDataTable Table()
        {
            // This also fills the static fields, so Table must run before anything reads Carp, Eel
            // or Boot_.
            var c = ItemCategory.Create("Fishing");
            Carp = Fish("Carp", c, FishType.Fish, FishGrade.One, FishAppearanceTime.All, 2);
            Eel = Fish("Eel", c, FishType.Fish, FishGrade.Three, FishAppearanceTime.Night, 1);
            Boot_ = Fish("OldBoot", c, FishType.Item, FishGrade.None, FishAppearanceTime.Day, 0);
            return Rows.Asset<FishDataTable>("FishDataTable", "_fishDataList", new object[] { Carp, Eel, Boot_ });
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            // A fixed seed makes the random fish draws repeat from run to run.
            Random.InitState(7);
            Rows.Database(Table());
            // Carp exists only after Table has run inside the database call above, and the bait is
            // put in the same category as the fish.
            var c = Carp.Item.Category;
            Resources.Unregister("LetterTimeSet");
            // Night spans 21:00 to 4:00, across midnight, so 12:00 falls in Day and 22:00 in
            // Night.
            Resources.Register("LetterTimeSet", Rows.Asset<LetterTimeSet>("LetterTimeSet", "_letterTimes", new object[] {
                new LetterTime("Dawn", 4, 0, 6, 0), new LetterTime("Day", 6, 0, 18, 0), new LetterTime("Evening", 18, 0, 21, 0), new LetterTime("Night", 21, 0, 4, 0) }));
            // TimeManager's stored set is cleared after the new one is registered, so it holds no
            // set from before.
            Rows.Set(typeof(TimeManager), "_letterTimeSet", null);
            var pool = Rows.Asset<FishPoolAsset>("Pond", "_fishDataPool", new object[] {
                Rows.Make<FishPoolElement>("_fishData", Carp), Rows.Make<FishPoolElement>("_fishData", Eel),
                Rows.Make<FishPoolElement>("_fishData", Boot_, "_useFixedProbability", true, "_fixedProbability", 0.2f) });
            Zone = new GameObject("Pond", typeof(BoxCollider2D)).AddComponent<FishingZone>();
            Rows.Set(Zone, "_defaultFishPool", pool);
            // The bait carries its own table: graded fish only by their grade, a high variant chance.
            var table = Rows.Asset<FishingProbabilityTableAsset>("BaitTable", "_probTable", new FishingProbabilityTable(0.5f, 0.3f, 0.2f, 0.5f));
            var bait = Define("Worm", c);
            bait.Attributes.SetAttribute(new Attribute<FishingProbabilityTableAsset>("ProbabilityTable", table));
            // This makes one worm item, whose definition carries the bait table as its
            // ProbabilityTable attribute.
            Bait = new ItemInfo(1, InventorySystemManager.CreateItem(bait));
            var records = new GameObject("FishingRecords", typeof(FishingRecordDataManager));
            // The saver type is looked up by name in the game assembly and pointed at the manager
            // on the same object.
            Rows.Set(records.AddComponent(Boot.Game.GetType("TalviNex.FishingRecordDataManagerSaver")), "_manager", records.GetComponent<FishingRecordDataManager>());
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
        }

        public static string Cast(ItemInfo bait)
        {
            // The fish can be null. It is passed to RegisterFish either way and printed as nothing
            // when null.
            var fish = Zone.GetRandomFish(bait);
            FishingRecordDataHandler.RegisterFish(fish);
            return fish?.ToString() ?? "nothing";
        }

        /// <summary>
        /// Steps a coroutine to its end in one call and ignores what it yields, so saving and
        /// loading finish before the next line runs.
        /// </summary>
        static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The hour 12 falls in Day and 22 in Night, matching the Day and Night appearance
            // times given to the boot and the Eel.
            foreach (var hour in new[] { 12, 22 })
            {
                TimeManager.SetCurrentHourAndMinute(hour, 0);
                output.WriteLine($"{hour}:00 ({TimeManager.CurrentLetterTime.Id}) no bait: " + string.Join(", ", Enumerable.Range(0, 6).Select(_ => Cast(ItemInfo.None))));
                output.WriteLine($"{hour}:00 with Worm: " + string.Join(", ", Enumerable.Range(0, 6).Select(_ => Cast(Bait))));
            }
            // Fish that were never caught have a null record and are skipped.
            foreach (var (fish, record) in FishingRecordDataHandler.GetAllFishRecordData().Where(r => r.recordData != null))
                output.WriteLine($"record {fish}: normal {record.NormalCatchCount}, variant {record.VariantCatchCount}, size {record.MinSize:F2}-{record.MaxSize:F2}");
            string reward;
            // The loop ends only when the function returns an empty name, so each reward must be
            // marked received before the next call.
            while ((reward = Lua.Run("return GetFirstFishingEncyclopediaRewardName()").AsString).Length > 0)
            {
                output.WriteLine("reward claimed: " + reward);
                Lua.Run($"SetFishingEncyclopediaRewardReceived(\"{reward}\")");
            }
            var saver = Object.FindObjectOfType<FishingRecordDataManager>().GetComponent<Save.AbstractMonoSavable>();
            Run(saver.Save());
            // The dictionary is emptied between save and load, so any record printed afterwards
            // came from the load.
            Rows.Set(FishingRecordDataManager.Instance, "_fishRecordDataDict", new System.Collections.Generic.Dictionary<IFishData, FishRecordData>());
            Run(saver.Load());
            FishingRecordDataHandler.TryGetFishRecordData(Carp, out var carp);
            output.WriteLine($"loaded: {FishingRecordDataHandler.GetAllFishRecordData().Count(r => r.recordData != null)} records, Carp {carp.TotalCatchCount} caught, trophy received {carp.HasReceivedNormalReward}");

            // The festival lake: its pool selector, while the festival variable ($0001) is on, picks the festival pool,
            // which adds its golden fish to the lake's own.
            if (Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            // A new manager replaces the earlier one, holding a single boolean that starts off and
            // becomes variable 1.
            TalviNex.Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata",
                Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle", new[] { GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false) })));
            GlobalVariable.Reset();
            var golden = Fish("GoldenCarp", ItemCategory.Create("Fishing"), FishType.Fish, FishGrade.Three, FishAppearanceTime.All, 1);
            var lake = new GameObject("FestivalLake", typeof(BoxCollider2D));
            // The lake is inactive while the selector and zone are wired, and is switched on once
            // both are set.
            lake.SetActive(false);
            var selector = UIJobs.Child(lake, "FestivalPool").AddComponent<FishPoolSelector_CheckGlobalVariable>();
            // The festival pool gives GoldenCarp a fixed 0.5 and has as its parent a lake pool
            // holding Carp.
            Rows.Set(selector, "_pool", Rows.Asset<OverrideFishPoolAsset>("FestivalPond", "_fishDataPool", new object[] { Rows.Make<FishPoolElement>("_fishData", golden, "_useFixedProbability", true, "_fixedProbability", 0.5f) },
                "_parentPool", Rows.Asset<FishPoolAsset>("Lake", "_fishDataPool", new object[] { Rows.Make<FishPoolElement>("_fishData", Carp) })));
            Rows.Set(selector, "_condition", Rows.Make<GlobalVariableComparison>("_lhsVariableId", 1, "_boolComparison", GlobalVariableBoolComparisonOperation.Operator.Equal, "_boolComparator", true));
            var festival = lake.AddComponent<FishingZone>();
            // The zone's default is a separate lake asset holding only Carp.
            Rows.Set(festival, "_defaultFishPool", Rows.Asset<FishPoolAsset>("Lake", "_fishDataPool", new object[] { Rows.Make<FishPoolElement>("_fishData", Carp) }));
            lake.SetActive(true);
            // Six draws without bait, each printed as the fish data or as nothing.
            string Lake() => string.Join(", ", Enumerable.Range(0, 6).Select(_ => festival.GetRandomFish(ItemInfo.None)?.Data.ToString() ?? "nothing"));
            TimeManager.SetCurrentHourAndMinute(12, 0);
            output.WriteLine($"festival lake, festival off: {Lake()}");
            GlobalVariable.Set(1, true);
            output.WriteLine($"festival on: {Lake()}");
            return 0;
        }
    }
}
