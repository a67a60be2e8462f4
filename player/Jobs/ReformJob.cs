// Reform (recolour/retype) tables: the settings per reform type, source and variant rows, variations.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using static TalviNex.Core.ContentDatabase.ReformTypeSettingsDataTableAsset;

namespace TalviNex.Player
{
    public static class ReformJob
    {
        /// <summary>
        /// Registers three table assets in one database call: the per-type settings keyed by
        /// ReformType, then the colour table and the broomstick table. Rows are linked by uint keys
        /// in both directions: a source row (101, 201) lists its variations by VariationID, and
        /// each variation row (102, 202) points back with _sourceItemKey. Keep both sides in
        /// agreement when adding rows.
        /// </summary>
        public static void Setup()
        {
            // Columns is a nested type of the settings asset, so it is looked up by name and
            // passed to Rows.Make rather than named as a generic argument.
            var columns = Rows.Nested(typeof(ReformTypeSettingsDataTableAsset), "Columns");
            Rows.Database(
                Rows.Asset<ReformTypeSettingsDataTableAsset>("ReformTypeSettingsDataTableAsset", "_values", new[] {
                    Rows.Make(columns, "Key", ReformType.Color, "Data", Rows.Make<SettingsData>("Ingredient", ItemDefinition.Create("Dye", null), "TargetCategory", ItemCategory.Create("Furniture"))),
                    Rows.Make(columns, "Key", ReformType.BroomstickType, "Data", Rows.Make<SettingsData>("Ingredient", ItemDefinition.Create("Feather", null), "TargetCategory", ItemCategory.Create("Broomstick"))) }),
                Rows.Asset<GridBuildingColorReformTableAsset>("GridBuildingColorReformTableAsset", "_values", new object[] {
                    Rows.Make<ColorReformDataColumns>("_key", 101u, "Name", "Chair", "_requiredIngredientAmount", 2, "ColorVariationInfos", new object[] {
                        Rows.Make<ColorVariationInfo>("VariationID", 102u, "ColorVariationKey", "Red"), Rows.Make<ColorVariationInfo>("VariationID", 103u, "ColorVariationKey", "Blue") }),
                    Rows.Make<ColorReformDataColumns>("_key", 102u, "Name", "Red Chair", "_sourceItemKey", 101u) }),
                Rows.Asset<BroomstickTypeReformTableAsset>("BroomstickTypeReformTableAsset", "_values", new object[] {
                    Rows.Make<BroomstickTypeReformDataColumns>("_key", 201u, "Name", "Oak Broom", "TypeVariationInfos", new object[] {
                        Rows.Make<BroomstickTypeVariationInfo>("VariationID", 202u, "Type", BroomstickType.Speedy) }),
                    Rows.Make<BroomstickTypeReformDataColumns>("_key", 202u, "Name", "Swift Oak Broom", "_sourceItemKey", 201u) }));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var color = ContentDatabaseHandler.GetTable<GridBuildingColorReformTableAsset>(null);
            // The three keys cover three cases. Row 101 has variations and no _sourceItemKey, row
            // 102 names 101 as its source, and 999 is in no table at all.
            output.WriteLine($"colour: ingredient {color.Ingredient.name} for {color.Target.name}; 101 source {color.IsSourceItem(101)}, 102 source {color.IsSourceItem(102)}, 999 registered {color.IsRegistered(999)}");
            // Asked with 102, the variation row. Only row 101 carries _requiredIngredientAmount 2
            // and the Red/Blue variation list, so whatever is printed here is reached from 102.
            output.WriteLine($"colour 102: source {color.GetSourceKeyColumns(102).Name} needs {color.GetSourceKeyColumns(102).RequiredIngredientAmount}, variations {string.Join(", ", color.GetColorVariationData(102).Select(v => $"{v.VariationItemKey} {v.ColorVariationKey}"))}");
            var broom = ContentDatabaseHandler.GetTable<BroomstickTypeReformTableAsset>(null);
            // The same lookup from the variation side for brooms. Row 202 names 201 "Oak Broom" as
            // its source, and 201 lists the single Speedy variation.
            output.WriteLine($"broomstick: ingredient {broom.Ingredient.name} for {broom.Target.name}; keys {string.Join(", ", broom.Keys)}; 202 source {broom.GetSourceKeyColumns(202).Name}, variations {string.Join(", ", broom.GetSourceKeyColumns(202).TypeVariationInfos.Select(v => $"{v.VariationItemKey} {v.Type}"))}");
            // The return value is the job's exit code, and this job always returns 0.
            return 0;
        }
    }
}
