// Job 20 (023 part): the item price rules a merchant's price table checks in order (a temporary tool sells for
// nothing, a valuable item is priced from its intrinsic value), the price table's fallback, and the currency rate.
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;

namespace TalviNex.Player
{
    public static class PriceRulesJob
    {
        public static ItemDefinition Gem, Herb, Tool;

        public static void Setup()
        {
            InventorySystemManager.Clear();
            var valuable = ItemCategory.Create("Valuable");
            Gem = Define("Gem", valuable, 800);
            Herb = Define("Herb", valuable, 48);
            Tool = Define("TempLadle", ItemCategory.Create("Tools"), 0);
            Tool.Attributes.SetAttribute(new Attribute<bool>("TEMP_Sellable", false));
            object Info(CurrencyAlias alias) => Rows.Make<CurrencyInfo>("Currency", Currency.Create(alias.ToString(), (uint)alias));
            Rows.Database(
                Rows.Asset<ItemPriceRuleTableAsset>("ItemPriceRuleTableAsset", "_itemPriceRules", new object[] { new TemporaryWitchCraftingToolSalePriceRule(), new IntrinsicValuePriceRule() }),
                Rows.Asset<ItemPriceTableAsset>("ItemPriceTableAsset", "_priceInfos", new object[] {
                    Rows.Make(Rows.Nested(typeof(ItemPriceTableAsset), "EssentialItemPriceInfo"), "Item", Tool, "PurchasePrice", 120, "SalePrice", 60) }),
                Rows.Asset<IntrinsicValueDataTable>("IntrinsicValueDataTable", "ValuableItemCategory", valuable,
                    "_records", new object[] { Rows.Make<IntrinsicValueDataRecord>("ID", "Gem", "Value", 800), Rows.Make<IntrinsicValueDataRecord>("ID", "Herb", "Value", 48) }),
                Rows.Asset<CurrencyInfoTableAsset>("CurrencyInfoTableAsset", "_fields", new[] { Info(CurrencyAlias.WitchMoney), Info(CurrencyAlias.Money) }));
        }

        static ItemDefinition Define(string name, ItemCategory category, int value)
        {
            var definition = ItemDefinition.Create(name, category);
            if (value > 0) definition.Attributes.SetAttribute(new Attribute<string>("IntrinsicValueKey", name));
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var rules = ContentDatabaseHandler.GetTable<ItemPriceRuleTableAsset>(null);
            foreach (var item in new[] { Gem, Herb, Tool })
            {
                var buy = rules.GetPurchasePrice(item, CurrencyAlias.WitchMoney);
                var sell = rules.GetSalePrice(item, CurrencyAlias.WitchMoney, 0.5f);
                output.WriteLine($"{item.name}: buy {buy.Amount} {buy.Currency.name}, sell at 0.5 {sell.Amount}, buy in Money {rules.GetPurchasePrice(item, CurrencyAlias.Money).Amount}");
            }
            return 0;
        }
    }
}
