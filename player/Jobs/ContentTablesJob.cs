// The content database loaded from Resources; tables looked up by type and asset name, keyed rows queried.
using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using static TalviNex.Core.ContentDatabase.ShopSellMultiplierTableAsset;

namespace TalviNex.Player
{
    /// <summary>
    /// Registers a small content database and prints what the database handler's lookups return.
    /// Setup builds an intrinsic value table, two sell multiplier tables of the same type that
    /// differ in asset name and row, and a storage table keyed by string. Run then queries them by
    /// type alone, by type and name, across all tables of a type and by row key, and ends with the
    /// intrinsic value evaluator's answer for one item.
    /// </summary>
    public static class ContentTablesJob
    {
        /// <summary>
        /// The two ShopSellMultiplierTableAsset instances share a type, so their names tell apart
        /// which one a type-only lookup, a named lookup or a query across tables returns.
        /// </summary>
        public static void Setup() => Rows.Database(
            Rows.Asset<IntrinsicValueDataTable>("IntrinsicValueDataTable", "_records", new object[] { Value("Gem", 800), Value("Herb", 40) }),
            Sell("ShopSellMultiplierTableAsset", "Anna"), Sell("ShopSellMultiplierTableAsset_Event", "Bob"),
            Rows.Asset<StorageTableAsset>("StorageTableAsset", "_storageDictionary", new SerializableDictionary<string, StorageInformation> {
                ["WoodenChest"] = new StorageInformation(null, 12), ["WoodenChest_Large"] = new StorageInformation(null, 24) }));

        /// <summary>
        /// One record with its ID and Value fields set.
        /// </summary>
        static IntrinsicValueDataRecord Value(string id, int value) => Rows.Make<IntrinsicValueDataRecord>("ID", id, "Value", value);

        /// <summary>
        /// One sell table per asset name, holding a single record whose _id is the given actor.
        /// </summary>
        static ShopSellMultiplierTableAsset Sell(string name, string actor) => Rows.Asset<ShopSellMultiplierTableAsset>(name, "_records",
            new object[] { Rows.Make<ShopSellMultiplierRecord>("_id", actor) });

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // A null name asks for the table by type alone; the printed name shows which of the
            // two the handler picks.
            output.WriteLine($"GetTable<ShopSellMultiplierTableAsset>(): {ContentDatabaseHandler.GetTable<ShopSellMultiplierTableAsset>(null).name}");
            output.WriteLine($"GetTable<ShopSellMultiplierTableAsset>(\"ShopSellMultiplierTableAsset_Event\"): {ContentDatabaseHandler.GetTable<ShopSellMultiplierTableAsset>("ShopSellMultiplierTableAsset_Event").name}");
            output.WriteLine($"QueryTable<ShopSellMultiplierTableAsset>: {string.Join(", ", ContentDatabaseHandler.QueryTable<ShopSellMultiplierTableAsset>().Select(t => t.name))}");
            // Prints the key of every row gathered for the record type, so the output shows
            // whether both tables' rows, Anna and Bob, are included.
            output.WriteLine($"QueryUniqueKeyTable<ShopSellMultiplierRecord>: {string.Join(", ", ContentDatabaseHandler.QueryUniqueKeyTable<ShopSellMultiplierRecord>().Select(x => x.key))}");
            // As the storage description view finds a storage item's row: the first key containing the item's name.
            output.WriteLine($"storage for Chest_Large: {ContentDatabaseHandler.QueryUniqueKeyTable<StorageInformation>(x => x.Item1.Contains("Chest_Large")).FirstOrDefault()?.Size}, for WoodenChest: {ContentDatabaseHandler.QueryUniqueKeyTable<StorageInformation>(x => x.Item1.Contains("WoodenChest")).FirstOrDefault()?.Size}");
            var values = ContentDatabaseHandler.GetTable<IntrinsicValueDataTable>(null);
            // "Iron" has no record, so GetRecordOrDefault gives null, the ?. chain yields null and
            // "none" is printed; "Gem" prints 800.
            output.WriteLine($"IntrinsicValueDataTable Gem: {ContentDatabaseHandler.GetRecordOrDefault(values, "Gem")?.Value}, Iron: {ContentDatabaseHandler.GetRecordOrDefault(values, "Iron")?.Value.ToString() ?? "none"}");
            // The bool result is ignored and herb is printed as the out parameter leaves it; the
            // table holds 40 for Herb.
            IntrinsicValueEvaluator.TryGetIntrinsicValue("Herb", out var herb);
            output.WriteLine($"IntrinsicValueEvaluator Herb: {herb}");
            return 0;
        }
    }
}
