// Trade with a merchant (Anna, paid in WitchMoney). Her catalogue definition fills her "Daily"
// collection to the catalogue amounts (restock), purchases and sales run through the store's transactions, which move
// items and currency and refuse an empty stock, a short purse or a sale past her purchase limit; the limit level comes
// (set here as the Lua command would).
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using PixelCrushers.DialogueSystem;
using TalviNex.Commerce;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds one merchant and one player in the scene, then buys and sells through two store
    /// transactions. Setup must run first, because every helper here reads the static fields it
    /// fills, and Run calls it before anything else.
    /// </summary>
    public static class MerchantJob
    {
        /// <summary>
        /// Filled by Setup: the merchant's store component, and the player's store component that
        /// Purse and Sell read.
        /// </summary>
        public static StoreMerchantObject Anna;
        public static StorePlayerObject Witch;
        /// <summary>
        /// The currency found by alias in the currency table. It keys the purchase limits, both
        /// sides' Initialize calls and every price and purse amount shown.
        /// </summary>
        public static Currency WitchMoney;
        /// <summary>
        /// Built at the very end of Setup, after both sides are initialized and the player's
        /// currency type is set.
        /// </summary>
        public static GeneralTransaction Purchase, Sale;

        /// <summary>
        /// Creates a child of parent named name and attaches a MerchantCatalogCondition whose
        /// private _luaCondition holds the given Lua text. It returns the component so it can go
        /// straight into a catalog definition field.
        /// </summary>
        static MerchantCatalogCondition Condition(GameObject parent, string name, string lua) =>
            UIJobs.Add<MerchantCatalogCondition>(UIJobs.Child(parent, name), "_luaCondition", lua);

        public static void Setup()
        {
            Boot.Start("Village", _ => { });
            // Must run before the catalog and purse below, which use PricesJob.Herb, PricesJob.Gem
            // and PricesJob.Shell.
            PricesJob.Setup();
            // The price tables, and the workbench table the player's purchase looks a pot up in (empty: no pots here).
            var database = Resources.Load<Core.ContentDatabase.ContentDatabaseAsset>(Core.ContentDatabase.ContentDatabaseAsset.ASSET_PATH);
            // Append returns a new sequence without changing Tables, so ToArray builds the longer
            // array and Rows.Set writes it back to the asset.
            Rows.Set(database, "Tables", database.Tables.Append(Rows.Asset<Core.ContentDatabase.Workbench.WorkbenchTableAsset>("WorkbenchTableAsset")).ToArray());
            // Clears the static _instance on the database asset type after the Tables change,
            // before GetTable reads the tables.
            Rows.Set(typeof(Core.ContentDatabase.ContentDatabaseAsset), "_instance", null);
            WitchMoney = Core.ContentDatabase.ContentDatabaseHandler.GetTable<Core.ContentDatabase.CurrencyInfoTableAsset>()
                .GetCurrencyInfo(Core.ContentDatabase.CurrencyAlias.WitchMoney).Currency;
            // Two replenishable entries, 5 herbs and 1 gem. A restock fills the Daily collection
            // to these counts, so buying out the herbs (3 + 2) and restocking brings the stock
            // back to 5.
            var catalogData = Rows.Asset<ItemCatalogData>("AnnaDaily", "_salesItemList", new[] {
                Rows.Make(Rows.Nested(typeof(ItemCatalogData), "SalesItemInfo"), "_itemDefinition", PricesJob.Herb, "_itemCount", 5, "_canReplenish", true),
                Rows.Make(Rows.Nested(typeof(ItemCatalogData), "SalesItemInfo"), "_itemDefinition", PricesJob.Gem, "_itemCount", 1, "_canReplenish", true) });

            // Kept inactive until every component and private field is assigned. Unity runs Awake
            // and OnEnable only when the object is activated further down.
            var anna = new GameObject("Anna");
            anna.SetActive(false);
            anna.AddComponent<DialogueActor>().actor = "Anna";
            var annaInventory = anna.AddComponent<Inventory>();
            // Two limit levels keyed on WitchMoney: level 0 holds -1 and level 1 holds 40. Run
            // switches to level 1 just before the sales.
            var limits = Rows.Asset<PurchaseLimitData>("AnnaLimits", "_keyCurrency", WitchMoney, "_limits", new[] {
                Rows.Make<PurchaseLimit>("_currencyLimitAmount", -1), Rows.Make<PurchaseLimit>("_currencyLimitAmount", 40) });
            var limiter = UIJobs.Add<PurchaseLimiter>(anna, "_limitData", limits);
            // The DialogueActor passed here is the one named "Anna" above. Its phrase pack comes
            // from StoreJob.Phrases on the same object.
            Anna = UIJobs.Add<StoreMerchantObject>(anna, "_dialogueActor", anna.GetComponent<DialogueActor>(), "_merchantInventory", annaInventory,
                "_purchaseLimiter", limiter, "_dialoguePack", StoreJob.Phrases(anna));
            var goods = UIJobs.Child(anna, "Goods");
            goods.AddComponent<MerchantCatalogSelector>();
            var daily = UIJobs.Child(goods, "Daily");
            // The sellable condition is the constant "true". Restock depends on the Lua variable
            // AnnaRestock, and the stock goes into a collection named "Daily" in Anna's inventory,
            // the name the Daily property looks up.
            UIJobs.Add<MerchantCatalogDefinition>(daily, "_sellableCondition", Condition(daily, "Open", "true"),
                "_stockRefreshCondition", Condition(daily, "Restock", "Variable[\"AnnaRestock\"] == true"), "_itemList", catalogData,
                "_itemCollectionName", "Daily", "_inventoryOfMerchant", annaInventory);
            anna.SetActive(true);

            var witch = new GameObject("Witch");
            // Inactive for the same reason as Anna: the inventory's collections are replaced
            // before its components wake.
            witch.SetActive(false);
            var inventory = witch.AddComponent<Inventory>();
            // The collection list is replaced by a single fixed-size "Main" collection, which
            // MainItemCollection then returns.
            Rows.Set(inventory, "m_ItemCollections", new System.Collections.Generic.List<ItemCollection> { new FixedSizeItemCollection { Name = "Main", Purpose = ItemCollectionPurpose.Main } });
            // The main collection is capped at 4 stacks. The 10 shells added below take one of
            // them.
            Rows.Set(inventory.MainItemCollection, "m_NumberOfStacks", 4);
            var purse = witch.AddComponent<CurrencyOwner>();
            witch.AddComponent<InventoryIdentifier>();
            Witch = UIJobs.Add<StorePlayerObject>(witch, "_inventory", inventory, "_currencyOwner", purse,
                "_catalogDefinition", UIJobs.Add<PlayerCatalogDefinition>(witch, "_inventory", inventory));
            witch.SetActive(true);
            // Money and shells go in only after activation, when the purse and inventory have run
            // their own startup.
            purse.AddCurrency(WitchMoney, 1500);
            inventory.AddItem(PricesJob.Shell, 10);

            var currencies = new[] { WitchMoney };
            // Set before RefreshCatalog so the "Restock" condition is true when the catalog first
            // fills. It stays true, so the restock in Run also passes.
            DialogueLua.SetVariable("AnnaRestock", true);
            Anna.Initialize(currencies);
            Anna.RefreshCatalog(true);
            Witch.Initialize(currencies);
            // The player's currency type is copied from the merchant catalog, so prices read on
            // either side are in the same currency.
            Witch.SetCurrencyType(Anna.Merchant.Catalog.CurrencyType);
            Witch.SetStoreMerchantName("Anna");
            // As the store wires them: buying moves goods from the merchant to the player, selling the other way.
            Purchase = new GeneralTransaction(Witch.Player, Anna.Merchant);
            Sale = new GeneralTransaction(Anna.Merchant, Witch.Player);
        }

        /// <summary>
        /// Looked up by name on each access, so it always reflects the current contents after
        /// transactions and restocks.
        /// </summary>
        static ItemCollection Daily => Anna.GetComponent<Inventory>().GetItemCollection("Daily");

        /// <summary>
        /// Lists only stacks with a positive amount, as "name xN" joined by commas. An empty
        /// collection gives an empty string.
        /// </summary>
        public static string Stock() => string.Join(", ", Daily.GetAllItemStacks().Where(s => s.Amount > 0).Select(s => $"{s.Item.name} x{s.Amount}"));

        public static string Purse() => $"{Witch.Player.GetMoney(WitchMoney).Amount} WitchMoney, " +
            string.Join(", ", Witch.GetComponent<Inventory>().MainItemCollection.GetAllItemStacks().Where(s => s.Amount > 0).Select(s => $"{s.Item.name} x{s.Amount}"));

        public static string Buy(ItemDefinition item, int amount)
        {
            // Takes the first nonempty Daily stack of that definition. When there is none, the
            // transaction is never tried.
            var stack = Daily.GetAllItemStacks().FirstOrDefault(s => s.Item.ItemDefinition == item && s.Amount > 0);
            if (stack == null) return $"buy {amount} {item.name}: sold out";
            // The price is read before the transaction, so the line shows the unit price the sale
            // was offered at.
            var price = Anna.Merchant.Catalog.GetPrice(stack.Item).Amount;
            var report = Purchase.TryTransaction(new ItemLocation(stack), amount);
            return $"buy {amount} {item.name} at {price}: {(report.IsSucceed ? "done" : report.FailReason.ToString())}";
        }

        public static string Sell(ItemDefinition item, int amount)
        {
            // First throws InvalidOperationException when the player holds no nonempty stack of
            // the item, so Sell must only be called for items she owns.
            var stack = Witch.GetComponent<Inventory>().MainItemCollection.GetAllItemStacks().First(s => s.Item.ItemDefinition == item && s.Amount > 0);
            var price = Witch.Player.Catalog.GetPrice(stack.Item).Amount;
            var report = Sale.TryTransaction(new ItemLocation(stack), amount);
            return $"sell {amount} {item.name} at {price}: {(report.IsSucceed ? "done" : report.FailReason.ToString())}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"Anna's stock: {Stock()}; the witch has {Purse()}");
            output.WriteLine(Buy(PricesJob.Herb, 3) + $" -> stock {Stock()}; {Purse()}");
            // Asks for 2 gems when the catalog stocked 1. The report prints the transaction's
            // FailReason unless it succeeds.
            output.WriteLine(Buy(PricesJob.Gem, 2));
            output.WriteLine(Buy(PricesJob.Gem, 1) + $" -> {Purse()}");
            // The remaining 2 of the 5 herbs. Afterwards no herb stack has a positive amount, so
            // Buy would answer "sold out".
            output.WriteLine(Buy(PricesJob.Herb, 2) + $" -> {Purse()}");
            // AnnaRestock is still true, so this refills Daily to the catalog counts of 5 herbs
            // and 1 gem.
            Anna.RefreshCatalog(true);
            output.WriteLine($"restocked: {Stock()}");
            // Selects the second limit entry (amount 40). The sample string is printed before and
            // after sales, so its change can be followed.
            Anna.PurchaseLimiter.LimitLevel = 1;
            output.WriteLine($"limit level 1: {Anna.Merchant.GetSamplePurchaseLimitInformationString()}");
            output.WriteLine(Sell(PricesJob.Herb, 2) + $" -> {Purse()}; {Anna.Merchant.GetSamplePurchaseLimitInformationString()}");
            output.WriteLine(Sell(PricesJob.Gem, 1) + $" -> {Purse()}");
            // She has 5 herbs from the two purchases; 2 went earlier, so this sells the remaining
            // 3 against the same limit.
            output.WriteLine(Sell(PricesJob.Herb, 3) + $" -> {Purse()}; {Anna.Merchant.GetSamplePurchaseLimitInformationString()}");
            return 0;
        }
    }
}
