// WorkbenchProp joined to the manufacture machines: a machine inside a prop waits for the prop's place event, then
// takes its stats from the workbench table row of the prop's ID; a row of another machine's type, a prop with no row, or
// a machine in no prop keeps the values set on the component. The props are placed in the grid building job's room by
// GridSpace.Place, which makes each prop from its prefab, gives it its IDs and raises its place event.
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
            Rows.Tables(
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

        // The prop's prefab (a 1x1 ground tile), the machine a child of it with its PropObject reference set (an incubator
        // progresses on game time, the others on real time); registered with the room's props.
        public static T Placeable<T>(string propId, params object[] fields) where T : ManufactureMachine
        {
            T machine = null;
            var prop = GridBuildingJob.Prop(propId, GridRegion.Ground, PropData.Attribute.None, GridBuildingJob.Tile(propId, PropRotation.Front, Vector2Int.one, prefab =>
                machine = ManufactureJob.Machine<T>(UIJobs.Child(prefab, typeof(T).Name),
                    (ManufactureProgressionModule)new GameObject().AddComponent(typeof(T) == typeof(IncubatorMachine) ? typeof(GameTimeProgressionModule) : typeof(RealTimeProgressionModule)),
                    new List<object>(fields) { "<PropObject>k__BackingField", prefab.GetComponent<PropObject>() }.ToArray())));
            UnityEngine.AddressableAssets.Addressables.Register(prop.name, prop, PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            return machine;
        }

        // Placed by the room's grid space at the next free ground cell; the machine is the placed prop's.
        public static T Place<T>(string propId, int x) where T : ManufactureMachine =>
            ((PropTile)GridBuildingJob.Space.Place(propId, new Vector2Int(x, 0), PropRotation.Front)).PropObject.GetComponentInChildren<T>();

        static string Stats(ManufactureMachine m) => m switch
        {
            KneaderMachine k => $"quantity {k.MaxCraftingQuantity}, speed {k.WorkingSpeed}, {k.TotalSteps} steps of {k.StepPerSecond} s",
            JuicerMachine j => $"quantity {j.MaxCraftingQuantity}, speed {j.WorkingSpeed}",
            _ => "",
        };

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var juicers = new[] { "JuicerProp", "OddJuicerProp", "UnlistedProp" };
            KneaderMachine kneader = null;
            GridBuildingJob.Setup(() =>
            {
                kneader = Placeable<KneaderMachine>("KneaderProp", "<MaxCraftingQuantity>k__BackingField", 1, "<WorkingSpeed>k__BackingField", 1f, "_onInitializeSteps", new UnityEvent<int>());
                foreach (var id in juicers) Placeable<JuicerMachine>(id, "<MaxCraftingQuantity>k__BackingField", 2, "<WorkingSpeed>k__BackingField", 0.5f);
                return null;
            });
            Setup();
            output.WriteLine($"kneader in its prop, not placed: {Stats(kneader)}");
            output.WriteLine($"placed as KneaderProp: {Stats(Place<KneaderMachine>("KneaderProp", 0))}");
            for (int i = 0; i < juicers.Length; i++) output.WriteLine($"juicer placed as {juicers[i]}: {Stats(Place<JuicerMachine>(juicers[i], i + 1))}");

            var loose = ManufactureJob.Machine<KneaderMachine>("LooseKneader", new GameObject().AddComponent<RealTimeProgressionModule>(), "<MaxCraftingQuantity>k__BackingField", 2, "<WorkingSpeed>k__BackingField", 1f);
            output.WriteLine($"kneader in no prop: {Stats(loose)}");
            return 0;
        }
    }
}
