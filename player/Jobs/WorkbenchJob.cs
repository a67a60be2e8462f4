// Workbench specs per prop (stats, traits, accelerator) and the weighted furniture random box.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.ItemPoolingRule;
using static TalviNex.Core.ContentDatabase.RandomBoxItemPool;

namespace TalviNex.Player
{
    public static class WorkbenchJob
    {
        public static void Setup()
        {
            var furniture = ItemCategory.Create("Furniture");
            ItemDefinition Item(string name) => ItemDefinition.Create(name, furniture);
            // Each pool belongs to a weight group by GUID and holds a fixed list of item
            // definitions.
            RandomItemPool Pool(string group, params ItemDefinition[] items) => Rows.Make<RandomItemPool>("GroupGUID", group, "_randomItemPoolingRuleSet",
                Rows.Make<ItemPoolingRuleSet>("_rules", new object[] { Rows.Make<FixedItemDefinitionListRule>("_itemDefinitions", items) }));
            // The rare group is flagged fixed probability with weight 0.1, and the common group
            // has weight 1; the lamp is the only rare item, while chair, table and stool share the
            // common pool.
            var box = Rows.Asset<RandomBoxItemPool>("FurnitureBox", "ID", "FurnitureBox",
                "_weightGroups", new object[] { Rows.Make<WeightGroup>("Name", "Rare", "GUID", "rare", "IsFixedProbability", true, "Weight", 0.1f), Rows.Make<WeightGroup>("Name", "Common", "GUID", "common", "Weight", 1f) },
                "_randomItemPools", new object[] { Pool("rare", Item("Lamp")), Pool("common", Item("Chair"), Item("Table"), Item("Stool")) });
            var boxes = new RandomBoxItemPoolDictionary { ["FurnitureBox"] = box };
            Rows.Database(
                Rows.Asset<WorkbenchTableAsset>("WorkbenchTableAsset", "_keys", new object[] { "JuicerProp", "PotProp", "BrokenProp" }, "_values", new object[] {
                    Rows.Make<WorkbenchTableAsset.Column>("Key", "JuicerProp", "StatsKey", "Juicer_Lv2", "AcceleratorStatsKey", "Mashing"),
                    Rows.Make<WorkbenchTableAsset.Column>("Key", "PotProp", "StatsKey", "Pot_Lv1"),
                    Rows.Make<WorkbenchTableAsset.Column>("Key", "BrokenProp", "StatsKey", "Missing") }),
                Rows.Asset<WorkbenchStatsTableAsset>("WorkbenchStatsTableAsset", "_values", new object[] {
                    Rows.Make<WorkbenchStatsTableAsset.Column>("Key", "Juicer_Lv2", "Metadata", Rows.Make<WorkbenchStatsMetadata>("DisplayLevel", 2, "Type", WorkbenchStatsMetadata.TraitType.HighSpeed | WorkbenchStatsMetadata.TraitType.AdditionalOperation),
                        "Data", Rows.Make<JuicerWorkbenchStatsData>("MaxCraftingQuantity", 3, "WorkingSpeed", 1.5f)),
                    Rows.Make<WorkbenchStatsTableAsset.Column>("Key", "Pot_Lv1", "Metadata", Rows.Make<WorkbenchStatsMetadata>("DisplayLevel", 1), "Data", Rows.Make<PotWorkbenchStatsData>("MaxCraftingQuantity", 5)) }),
                Rows.Asset<WorkbenchAcceleratorTableAsset>("WorkbenchAcceleratorTableAsset", "_values", new object[] {
                    Rows.Make<WorkbenchAcceleratorTableAsset.Column>("Key", "Mashing", "Data", Rows.Make<ButtonMashingAcceleratorStatsData>("Multiplier", 3f)) }),
                Rows.Asset<RandomBoxItemPoolTable>("RandomBoxItemPoolTable", "_randomBoxItemPoolDictionary", boxes));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var workbenches = ContentDatabaseHandler.GetTable<WorkbenchTableAsset>(null);
            foreach (var prop in new[] { "JuicerProp", "PotProp", "BrokenProp", "UnknownProp" })
            {
                // Any prop whose lookup fails prints one line and is skipped, so no stats field is
                // read on a miss.
                if (!workbenches.TryGetStats(prop, out var stats)) { output.WriteLine($"{prop}: no workbench stats"); continue; }
                // Stats that do not implement IWorkingSpeed give null, which prints as an empty
                // speed, as it does for quantity with IMaxCraftingQuantity.
                var speed = (stats.BaseStats as IWorkingSpeed)?.WorkingSpeed;
                output.WriteLine($"{prop}: {stats.BaseStats.TypeName} level {stats.StatsMetadata.DisplayLevel}, quantity {(stats.BaseStats as IMaxCraftingQuantity)?.MaxCraftingQuantity}, speed {speed}, high speed {stats.StatsMetadata.HasHighSpeed}, extra operation {stats.StatsMetadata.HasAdditionalOperation}, accelerator {(stats.AcceleratorStats as ButtonMashingAcceleratorStatsData)?.Multiplier.ToString() ?? "none"}");
            }
            ContentDatabaseHandler.GetTable<RandomBoxItemPoolTable>(null).TryFindRandomBoxItemPool("FurnitureBox", out var box);
            // A fixed seed (7 unless a number is passed) makes the 1000 draws repeat run to run; a
            // non-numeric argument makes int.Parse throw.
            UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 7);
            // Draws are grouped per item and sorted by item name, so the line order does not
            // depend on which item came first.
            var draws = Enumerable.Range(0, 1000).Select(_ => box.GetRandomItem()).GroupBy(x => x).OrderBy(x => x.Key.name);
            // Each item is printed with the name of its weight group, or "?" when
            // TryGetWeightGroup finds none.
            output.WriteLine("FurnitureBox, 1000 draws: " + string.Join(", ", draws.Select(x => $"{x.Key.name} ({(box.TryGetWeightGroup(x.Key, out var group) ? group.Name : "?")}) {x.Count()}")));
            return 0;
        }
    }
}
