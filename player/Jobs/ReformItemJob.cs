// Job 12 (138's reform system, ReformSystem): reform an item of the bag. A chair listed in the colour reform table with
// its red and blue variants can be recoloured (not given a broomstick type); a variant costs its amount of the colour
// reform's ingredient (dye), refused while the bag lacks it or for a key that is not one of the chair's variants; the
// reformed chair takes the old one's place and can go back to its source. In the tutorial only the tutorial item is
// reformable, for free. (The reform page's bridge, 138 ReformUISystemBridge, stays out of the build: README.)
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.Reform;
using static TalviNex.Core.ContentDatabase.ReformTypeSettingsDataTableAsset;

namespace TalviNex.Player
{
    public static class ReformItemJob
    {
        public static ItemDefinition Chair, RedChair, BlueChair, Dye;
        static ItemCategory Furniture;

        static ItemDefinition Define(string name, uint id, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category, id);
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        public static void Setup()
        {
            Tables();
            ItemsJob.Setup(4);
            Items();
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Chair, 1));
        }

        // The colour reform tables: the chair and its red and blue variants, dye as the ingredient.
        public static void Tables()
        {
            var furniture = Furniture = ItemCategory.Create("Furniture");
            var materials = ItemCategory.Create("Dyes");
            var columns = Rows.Nested(typeof(ReformTypeSettingsDataTableAsset), "Columns");
            Rows.Database(
                Rows.Asset<ReformTypeSettingsDataTableAsset>("ReformTypeSettingsDataTableAsset", "_values", new[] {
                    Rows.Make(columns, "Key", ReformType.Color, "Data", Rows.Make<SettingsData>("Ingredient", Dye = ItemDefinition.Create("Dye", materials), "TargetCategory", furniture)) }),
                Rows.Asset<GridBuildingColorReformTableAsset>("GridBuildingColorReformTableAsset", "_values", new object[] {
                    Rows.Make<ColorReformDataColumns>("_key", 301u, "Name", "Chair", "_requiredIngredientAmount", 1, "ColorVariationInfos", new object[] {
                        Rows.Make<ColorVariationInfo>("VariationID", 302u, "ColorVariationKey", "Red"), Rows.Make<ColorVariationInfo>("VariationID", 303u, "ColorVariationKey", "Blue") }),
                    Rows.Make<ColorReformDataColumns>("_key", 302u, "Name", "Red Chair", "_sourceItemKey", 301u, "_requiredIngredientAmount", 2),
                    Rows.Make<ColorReformDataColumns>("_key", 303u, "Name", "Blue Chair", "_sourceItemKey", 301u, "_requiredIngredientAmount", 2) }));
        }

        public static void Items()
        {
            InventorySystemManager.RegisterItemDefinition(Dye);
            Chair = Define("Chair", 301, Furniture);
            RedChair = Define("RedChair", 302, Furniture);
            BlueChair = Define("BlueChair", 303, Furniture);
            ReformSystem.DisableTutorialMode();
        }

        public static string Bag() => string.Join(", ", InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks()
            .Where(s => s.Item != null && s.Amount > 0).Select(s => $"{s.Item.ItemDefinition.name} x{s.Amount}"));

        static ItemInfo Held(ItemDefinition definition) => InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks()
            .First(s => s.Item != null && s.Item.ItemDefinition == definition).ItemInfo;

        public static string Reform(ItemDefinition from, ItemDefinition to, ReformType type = ReformType.Color)
        {
            var done = ReformSystem.TryReform(type, Held(from), to.ID, out var reformed);
            return $"{from.name} -> {to.name}: {(done ? "reformed into " + reformed.Value.Item.ItemDefinition.name : "refused")}; bag {Bag()}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var chair = Held(Chair).Item;
            output.WriteLine($"chair reformable: colour {ReformSystem.IsReformableItem(chair, ReformType.Color)}, broomstick type {ReformSystem.IsReformableItem(chair, ReformType.BroomstickType)}; dye {ReformSystem.IsReformableItem(InventorySystemManager.CreateItem(Dye))}");
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Dye, 1));
            output.WriteLine("with 1 dye: " + Reform(Chair, RedChair));
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Dye, 2));
            output.WriteLine("with 3 dye: " + Reform(Chair, RedChair));
            output.WriteLine("not a variant: " + Reform(RedChair, Dye));
            output.WriteLine("back to the source: " + Reform(RedChair, Chair));
            ReformSystem.EnableTutorialMode(BlueChair);
            output.WriteLine($"tutorial (blue chair): chair reformable {ReformSystem.IsReformableItem(Held(Chair).Item)}");
            ReformSystem.EnableTutorialMode(Chair);
            output.WriteLine("tutorial (chair), no dye: " + Reform(Chair, BlueChair));
            ReformSystem.DisableTutorialMode();
            return 0;
        }
    }
}
