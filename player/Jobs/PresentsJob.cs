// Gift preferences: a character's present data is the table's general categories and items with that
// character's own entries laid over them (same category or item replaced, others appended); others get the general ones.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;

namespace TalviNex.Player
{
    public static class PresentsJob
    {
        public static ItemDefinition Apple, Cake, Rose, Rock;

        static PresentCategoryInfo Category(ItemCategory c, PresentRank rank) => Rows.Make<PresentCategoryInfo>("ItemCategory", c, "PresentRank", rank);
        public static PresentDefinitionInfo Item(ItemDefinition d, PresentRank rank) => Rows.Make<PresentDefinitionInfo>("ItemDefinition", d, "PresentRank", rank);

        /// <summary>The present items: Apple and Cake (food), Rose (flowers), Rock (misc).</summary>
        public static void Items()
        {
            var food = ItemCategory.Create("Food");
            Apple = ItemDefinition.Create("Apple", food);
            Cake = ItemDefinition.Create("Cake", food);
            Rose = ItemDefinition.Create("Rose", ItemCategory.Create("Flowers"));
            Rock = ItemDefinition.Create("Rock", ItemCategory.Create("Misc"));
        }

        public static void Setup()
        {
            Items();
            Rows.Database(Table());
        }

        /// <summary>The present table over the items: food liked by all, Rock hated; Anna's own entries.</summary>
        public static NPCPresentTableAsset Table()
        {
            var food = Apple.Category;
            var flowers = Rose.Category;
            return Rows.Asset<NPCPresentTableAsset>("NPCPresentTableAsset",
                "_generalItemFilter", new ItemFilter(),
                "_generalCategoryInfos", new object[] { Category(food, PresentRank.Like) },
                "_generalDefinitionInfos", new object[] { Item(Rock, PresentRank.Hate) },
                "_characterPresentInfosList", new object[] { Rows.Make<CharacterPresentInfos>("CharacterId", "Anna",
                    "CategoryInfos", new object[] { Category(food, PresentRank.Love), Category(flowers, PresentRank.Like) },
                    "PresentInfos", new object[] { Item(Cake, PresentRank.Dislike), Item(Rock, PresentRank.Neutral) }) });
        }

        public static string Describe(PresentData data) =>
            $"categories {string.Join(", ", data.PresentCategoryInfos.Select(x => $"{x.ItemCategory.name}={x.PresentRank}"))}; " +
            $"items {string.Join(", ", data.PresentDefinitionInfos.Select(x => $"{x.ItemDefinition.name}={x.PresentRank}"))}; " +
            $"ranks {string.Join(", ", new[] { Apple, Cake, Rose, Rock }.Select(d => $"{d.name}={data.GetPresentRank(d)}"))}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var table = ContentDatabaseHandler.GetTable<NPCPresentTableAsset>("NPCPresentTableAsset");
            output.WriteLine($"characters with their own presents: {string.Join(", ", table.GetCharacterIDs())}");
            foreach (var id in new[] { "Anna", "Bob" }) output.WriteLine($"{id}: {Describe(table.GetPresentData(id))}");
            return 0;
        }
    }
}
