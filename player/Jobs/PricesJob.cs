// Item prices, per-merchant sell multipliers and trading scores from their tables.
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;
using static TalviNex.Core.ContentDatabase.MerchantItemTradingTableAsset;
using static TalviNex.Core.ContentDatabase.ShopSellMultiplierTableAsset;

namespace TalviNex.Player
{
    /// <summary>
    /// Fills one content database with prices, merchant sell multipliers, currencies and a trade
    /// offer, then prints what each lookup returns for Gem, Herb and Shell.
    /// </summary>
    public static class PricesJob
    {
        public static ItemDefinition Gem, Herb, Shell;

        public static void Setup()
        {
            // Clearing first keeps definitions from an earlier setup out of the lookups.
            InventorySystemManager.Clear();
            var valuable = ItemCategory.Create("Valuable");
            // Herbs is created with Valuable as its parent, so Herb falls under Anna's Valuable
            // multiplier and the Valuable trade rule.
            var herbs = ItemCategory.Create("Herbs", 0, false, false, valuable);
            // All three items get an IntrinsicValueKey, but only Gem (800) and Herb (48) have
            // intrinsic records; Shell has a key with no record.
            Gem = Define("Gem", valuable);
            Herb = Define("Herb", herbs);
            Shell = Define("Shell", valuable);
            var record = typeof(ShopSellMultiplierRecord);
            // The price table gives Gem 1000/0, Herb 50/30 and Shell 25/0. Anna pays in
            // WitchMoney, and the default sale multiplier is 0.5. Anna's record sets Gem to 0.8
            // and the Valuable category to 0.6. Her Gem offer uses GivingOffer, with Herb scored
            // under NormalIngredients and anything in Valuable under OneItemTenPoint.
            Rows.Database(
                Rows.Asset<ItemPriceTableAsset>("ItemPriceTableAsset", "_priceInfos", new object[] { Price(Gem, 1000, 0), Price(Herb, 50, 30), Price(Shell, 25, 0) }),
                Rows.Asset<ItemPriceRuleTableAsset>("ItemPriceRuleTableAsset", "_itemPriceRules", new object[] { new IntrinsicValuePriceRule() }),
                Rows.Asset<CurrencyInfoTableAsset>("CurrencyInfoTableAsset", "_fields", new object[] { Coin(CurrencyAlias.Money), Coin(CurrencyAlias.WitchMoney), Coin(CurrencyAlias.Ritoring) }),
                Rows.Asset<NPCMerchantTableAsset>("NPCMerchantTableAsset", "_fields", new SerializableDictionary<string, MerchantInfo> {
                    ["Anna"] = Rows.Make<MerchantInfo>("Currency", Currency.Create("WitchMoney", (uint)CurrencyAlias.WitchMoney)) }),
                Rows.Asset<ShopSellMultiplierTableAsset>("ShopSellMultiplierTableAsset", "_defaultSaleMultiplier", 0.5f, "_records", new object[] {
                    Rows.Make<ShopSellMultiplierRecord>("_id", "Anna",
                        "_itemDefinitionMultiplierInfos", new[] { Rows.Make(Rows.Nested(record, "ItemDefinitionMultiplierInfo"), "_itemDefinition", Gem, "_multiplier", 0.8f) },
                        "_itemCategoryMultiplierInfos", new[] { Rows.Make(Rows.Nested(record, "ItemCategoryMultiplierInfo"), "_itemCategory", valuable, "_multiplier", 0.6f) }) }),
                Rows.Asset<IntrinsicValueDataTable>("IntrinsicValueDataTable", "ValuableItemCategory", valuable,
                    "_records", new object[] { Rows.Make<IntrinsicValueDataRecord>("ID", "Gem", "Value", 800), Rows.Make<IntrinsicValueDataRecord>("ID", "Herb", "Value", 48) }),
                Rows.Asset<MerchantItemTradingTableAsset>("MerchantItemTradingTableAsset", "_records", new object[] {
                    Rows.Make<Record>("ID", "Anna", "Offers", new object[] { Rows.Make<TradeOfferInfo>("OfferingItem", Gem, "TradeOfferScoreFormula", ItemTradingScoreFormula.Type.GivingOffer,
                        "Rules", new object[] {
                            Rows.Make<Rule>("ScoreFormula", ItemTradingScoreFormula.Type.NormalIngredients, "ItemDefinitions", new object[] { Herb }, "ItemCategories", new object[0]),
                            Rows.Make<Rule>("ScoreFormula", ItemTradingScoreFormula.Type.OneItemTenPoint, "ItemDefinitions", new object[0], "ItemCategories", new object[] { valuable }) }) }) }));
        }

        /// <summary>
        /// The currency id is the numeric value of the alias; Money, WitchMoney and Ritoring are
        /// registered.
        /// </summary>
        static CurrencyInfo Coin(CurrencyAlias alias) => Rows.Make<CurrencyInfo>("Currency", Currency.Create(alias.ToString(), (uint)alias));

        /// <summary>
        /// The intrinsic key is always the item's own name, matching the record ids.
        /// </summary>
        static ItemDefinition Define(string name, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category);
            definition.Attributes.SetAttribute(new Attribute<string>("IntrinsicValueKey", name));
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        /// <summary>
        /// Builds a row of ItemPriceTableAsset's nested EssentialItemPriceInfo type.
        /// </summary>
        static object Price(ItemDefinition item, int purchase, int sale) =>
            Rows.Make(Rows.Nested(typeof(ItemPriceTableAsset), "EssentialItemPriceInfo"), "Item", item, "PurchasePrice", purchase, "SalePrice", sale);

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var prices = ContentDatabaseHandler.GetTable<ItemPriceTableAsset>(null);
            foreach (var definition in new[] { Gem, Herb, Shell })
            {
                // Each lookup is made on a freshly created item of the definition. Gem can match
                // both its own 0.8 entry and the Valuable 0.6 entry.
                var multiplier = ShopSellMultiplierTableAsset.GetMultiplier("Anna", InventorySystemManager.CreateItem(definition));
                // Bob has no record, so his value shows what GetMultiplier returns for an unknown
                // merchant id.
                output.WriteLine($"{definition.name}: buy {prices.GetItemPrice(definition, true, multiplier)}, Anna's sell multiplier {multiplier}, sell {prices.GetItemPrice(definition, false, multiplier)}, Bob's multiplier {ShopSellMultiplierTableAsset.GetMultiplier("Bob", InventorySystemManager.CreateItem(definition))}");
            }
            var rules = ContentDatabaseHandler.GetTable<ItemPriceRuleTableAsset>(null);
            // The currency is looked up by the merchant id "Anna".
            var currency = ContentDatabaseHandler.GetTable<CurrencyInfoTableAsset>(null).GetCurrencyInfo("Anna").Currency;
            // The sale calls pass 0.6 directly as the multiplier instead of reading it from the
            // table.
            output.WriteLine($"Anna's currency: {currency.name}; Gem costs {rules.GetPurchasePrice(Gem, CurrencyAlias.Money).Amount} Money, Herb sells to Anna for {rules.GetSalePrice(Herb, CurrencyAlias.WitchMoney, 0.6f).Amount} WitchMoney, Shell costs {rules.GetPurchasePrice(Shell, CurrencyAlias.Ritoring).Amount} Ritoring and sells for {rules.GetSalePrice(Shell, CurrencyAlias.WitchMoney, 0.6f).Amount} WitchMoney");
            var offer = MerchantItemTradingTableAsset.Table["Anna"].Offers[0];
            // Gem is both the offered item and a member of Valuable, so it is scored by the
            // category rule.
            output.WriteLine($"Anna offers {offer.OfferingItem.name} for {offer.EvaluatedRequireScorePerItem} points; each Herb gives {offer.EvaluateGiveScore(Herb)}, Gem {offer.EvaluateGiveScore(Gem)}, Shell (no intrinsic value) {offer.EvaluateGiveScore(Shell)}");
            return 0;
        }
    }
}
