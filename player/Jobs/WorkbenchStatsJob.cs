// Job 33 (159 WorkbenchProp, joined to 073's machines): a machine inside a prop waits for the prop's place event, then
// takes its stats from the workbench table row of the prop's ID; a row of another machine's type, a prop with no row, or
// a machine in no prop keeps the values set on the component.
using System.Collections.Generic;
using System.IO;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.GridBuildingSystem;
using TalviNex.Manufacture;
using TalviNex.Manufacture.Module.Progression;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    public static class WorkbenchStatsJob
    {
        public static void Setup()
        {
            Rows.Database(
                Rows.Asset<WorkbenchTableAsset>("WorkbenchTableAsset", "_keys", new object[] { "KneaderProp", "JuicerProp", "OddJuicerProp" }, "_values", new object[] {
                    Rows.Make<WorkbenchTableAsset.Column>("Key", "KneaderProp", "StatsKey", "Kneader_Lv3"),
                    Rows.Make<WorkbenchTableAsset.Column>("Key", "JuicerProp", "StatsKey", "Juicer_Lv2"),
                    Rows.Make<WorkbenchTableAsset.Column>("Key", "OddJuicerProp", "StatsKey", "Kneader_Lv3") }),
                Rows.Asset<WorkbenchStatsTableAsset>("WorkbenchStatsTableAsset", "_values", new object[] {
                    Rows.Make<WorkbenchStatsTableAsset.Column>("Key", "Kneader_Lv3", "Metadata", Rows.Make<WorkbenchStatsMetadata>("DisplayLevel", 3),
                        "Data", Rows.Make<KneaderWorkbenchStatsData>("MaxCraftingQuantity", 4, "WorkingSpeed", 2.5f, "StepPerSecond", 3f, "TotalSteps", 6)),
                    Rows.Make<WorkbenchStatsTableAsset.Column>("Key", "Juicer_Lv2", "Metadata", Rows.Make<WorkbenchStatsMetadata>("DisplayLevel", 2),
                        "Data", Rows.Make<JuicerWorkbenchStatsData>("MaxCraftingQuantity", 3, "WorkingSpeed", 1.5f)) }),
                Rows.Asset<WorkbenchAcceleratorTableAsset>("WorkbenchAcceleratorTableAsset", "_values", new object[0]));
        }

        // The prop as its prefab holds it (a 1x1 ground tile), the machine a child of it with its PropObject reference set.
        public static (PropObject, T) Placeable<T>(string propId, params object[] fields) where T : ManufactureMachine
        {
            var root = new GameObject(propId);
            root.SetActive(false);
            var renderer = root.AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero);
            var prop = UIJobs.Add<PropObject>(root, "MainSpriteRenderer", renderer, "Collider", root.AddComponent<BoxCollider2D>(), "_placeEvent", new UnityEvent(),
                "_propTileData", Rows.Asset<PropTileData>(propId + "_Front", "Size", Vector2Int.one));
            var list = new List<object>(fields) { "<PropObject>k__BackingField", prop };
            var machine = ManufactureJob.Machine<T>(UIJobs.Child(root, typeof(T).Name), new GameObject().AddComponent<RealTimeProgressionModule>(), list.ToArray());
            root.SetActive(true);
            return (prop, machine);
        }

        // What GridSpace.Place does for a placed prop once its tile is down: the IDs, then the place event.
        public static void Place(PropObject prop)
        {
            Rows.Set(prop, "InstanceID", System.Guid.NewGuid().ToString());
            Rows.Set(prop, "PropId", prop.name);
            prop.OnPlace(null, Vector2Int.zero, Rows.Asset<PropData>(prop.name + "Data", "ID", prop.name, "Region", GridRegion.Ground));
        }

        static string Stats(ManufactureMachine m) => m switch
        {
            KneaderMachine k => $"quantity {k.MaxCraftingQuantity}, speed {k.WorkingSpeed}, {k.TotalSteps} steps of {k.StepPerSecond} s",
            JuicerMachine j => $"quantity {j.MaxCraftingQuantity}, speed {j.WorkingSpeed}",
            _ => "",
        };

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var steps = new List<int>();
            var kneaderFields = new object[] { "<MaxCraftingQuantity>k__BackingField", 1, "<WorkingSpeed>k__BackingField", 1f, "_onInitializeSteps", new UnityEvent<int>() };
            var (kneaderProp, kneader) = Placeable<KneaderMachine>("KneaderProp", kneaderFields);
            ((UnityEvent<int>)Player.Setup.Get(kneader, "_onInitializeSteps")).AddListener(steps.Add);
            output.WriteLine($"kneader in its prop, not placed: {Stats(kneader)}");
            Place(kneaderProp);
            output.WriteLine($"placed as KneaderProp: {Stats(kneader)}, step indicators rebuilt for {string.Join(",", steps)}");

            foreach (var id in new[] { "JuicerProp", "OddJuicerProp", "UnlistedProp" })
            {
                var (prop, juicer) = Placeable<JuicerMachine>(id, "<MaxCraftingQuantity>k__BackingField", 2, "<WorkingSpeed>k__BackingField", 0.5f);
                Place(prop);
                output.WriteLine($"juicer placed as {id}: {Stats(juicer)}");
            }

            var loose = ManufactureJob.Machine<KneaderMachine>("LooseKneader", new GameObject().AddComponent<RealTimeProgressionModule>(), "<MaxCraftingQuantity>k__BackingField", 2, "<WorkingSpeed>k__BackingField", 1f);
            output.WriteLine($"kneader in no prop: {Stats(loose)}");
            return 0;
        }
    }
}
