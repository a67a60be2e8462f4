// The item price rules a merchant's price table checks in order (a temporary tool sells for
// nothing; a fish by its grade, its golden variant twice that; a fishing-port prop (nothing for one the prop database
// lacks) and a collectibles recipe from their intrinsic value; a broomstick from its listed price or else the broomstick
// table (grade, type, recolour, theme offset); a potion's sale from its intrinsic value and its research tier's factor;
// any valuable item from its intrinsic value), the price table's fallback, and the currency rate.
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a catalogue in which each item falls to a different price rule, then prints every
    /// item's purchase price, sale price and Money price.
    /// </summary>
    public static class PriceRulesJob
    {
        public static ItemDefinition Gem, Herb, Tool, Carp, GoldenCarp, OldBoot, PortChair, LostChair, ChairRecipe, OakBroom, OakBroomRed, ListedBroom, HealPotion;
        /// <summary>
        /// Fixes the order of the printed rows in Run.
        /// </summary>
        public static ItemDefinition[] All;

        public static void Setup()
        {
            // Clearing first keeps definitions from an earlier setup out of the lookups.
            InventorySystemManager.Clear();
            var valuable = ItemCategory.Create("Valuable");
            var fish = ItemCategory.Create("Fish");
            // Furniture, RecipeItems and DrinkPotion are children of Valuable; Fish, Broomstick
            // and Tools are not, so only the former can reach the intrinsic-value path.
            var props = ItemCategory.Create("Furniture", parents: valuable);
            var recipes = ItemCategory.Create("RecipeItems", parents: valuable);
            var brooms = ItemCategory.Create("Broomstick");
            var potions = ItemCategory.Create("DrinkPotion", parents: valuable);
            // The value argument only decides whether an IntrinsicValueKey is set. The amounts
            // themselves come from the records built by Value below, for example Gem with 800.
            Gem = Define("Gem", valuable, 800);
            Herb = Define("Herb", valuable, 48);
            // TempLadle has value 0, so it gets no intrinsic key, and TEMP_Sellable false marks it
            // for the temporary-tool rule. Its table row is 120 to buy and 60 to sell.
            Tool = Define("TempLadle", ItemCategory.Create("Tools"), 0);
            Tool.Attributes.SetAttribute(new Attribute<bool>("TEMP_Sellable", false));
            // The fish get no intrinsic key, so their prices can only come from the fish rule.
            Carp = Define("Carp", fish, 0);
            GoldenCarp = Define("GoldenCarp", fish, 0);
            OldBoot = Define("OldBoot", fish, 0);
            PortChair = Define("PortChair", props, 250);
            // PortChair's PropID names the prop registered in Addressables under the prop label
            // below. LostChair's PropID names nothing registered, which is the case the prop
            // database lacks.
            PortChair.Attributes.SetAttribute(new Attribute<string>("PropID", "PortChair"));
            LostChair = Define("LostChair", props, 250);
            LostChair.Attributes.SetAttribute(new Attribute<string>("PropID", "LostChair"));
            ChairRecipe = Define("ChairRecipe", recipes, 50);
            // Ids 601 and 602 match the colour-reform rows, where 602 is the Red variation of 601
            // and names 601 as its source. ListedBroom (603) has no reform row but has a
            // price-table row of 900 and 300.
            OakBroom = Broom("OakBroom", 601, brooms);
            OakBroomRed = Broom("OakBroom_Red", 602, brooms);
            ListedBroom = Broom("ListedBroom", 603, brooms);
            // HealPotion is in DrinkPotion, so it is eligible for the potion rule, whose tier
            // factors are 1.2, 1.5, 2 and 3. It also has an intrinsic record of 200.
            HealPotion = Define("HealPotion", potions, 200);
            All = new[] { Gem, Herb, Tool, Carp, GoldenCarp, OldBoot, PortChair, LostChair, ChairRecipe, OakBroom, OakBroomRed, ListedBroom, HealPotion };

            // Each currency is created with the numeric value of its alias as its id; only
            // WitchMoney and Money are registered.
            object Info(CurrencyAlias alias) => Rows.Make<CurrencyInfo>("Currency", Currency.Create(alias.ToString(), (uint)alias));
            // Builds a row of ItemPriceTableAsset's nested EssentialItemPriceInfo type, holding
            // purchase and sale prices.
            object Price(ItemDefinition item, int purchase, int sale) => Rows.Make(Rows.Nested(typeof(ItemPriceTableAsset), "EssentialItemPriceInfo"), "Item", item, "PurchasePrice", purchase, "SalePrice", sale);
            // The id must equal the item's IntrinsicValueKey, which Define sets to the item name.
            object Value(string id, int value) => Rows.Make<IntrinsicValueDataRecord>("ID", id, "Value", value);
            // A FishDataTable entry ties a fish item to its type, its grade and an optional
            // variant item.
            FishDataAsset Fish(string name, FishType type, FishGrade grade, ItemDefinition item, ItemDefinition variant) =>
                Rows.Asset<FishDataAsset>(name, "Type", type, "Grade", grade, "Item", item, "_variantItem", variant);
            // The grade table prices grade One at 100 and grade Two at 300, with a variant scale
            // of 2. Carp is grade One (100) and GoldenCarp is its variant (100 × 2 = 200). OldBoot
            // is of type Item with grade None, which has no row.
            var fishGrades = Rows.Nested(typeof(FishPriceRule), "PriceTable");
            var fishRule = Rows.Make<FishPriceRule>("_targetItemCategory", fish, "_variantPriceScale", 2f,
                "_priceTable", new[] { Rows.Make(fishGrades, "Grade", FishGrade.One, "Price", 100), Rows.Make(fishGrades, "Grade", FishGrade.Two, "Price", 300) });
            // The fishing port's prop, loaded by the prop database at boot.
            Addressables.Register("PortChair", Rows.Asset<PropData>("PortChair", "ID", "PortChair", "Tiles", new PropTileData[0]), PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            // The rule list keeps this order: temporary tool, fish, grid building, broomstick,
            // collectibles recipe, potion sale, and last the general intrinsic-value rule. A broom
            // is described by grade Normal (base 1000), type Balanced (×1.2), recolour ×1.5 and
            // theme "oak" (offset 35).
            Rows.Database(
                Rows.Asset<ItemPriceRuleTableAsset>("ItemPriceRuleTableAsset", "_itemPriceRules", new object[] {
                    new TemporaryWitchCraftingToolSalePriceRule(), fishRule, Rows.Make<GridBuildingPriceRule>("_filteredCategory", props),
                    Rows.Make<BroomstickPriceRule>("_filteredCategory", brooms), new CollectiblesCraftingRecipePriceRule(),
                    Rows.Make<PotionSalePriceRule>("_filteredCategory", potions, "_taskAchievementRate", new[] { 1.2f, 1.5f, 2f, 3f }),
                    new IntrinsicValuePriceRule() }),
                Rows.Asset<ItemPriceTableAsset>("ItemPriceTableAsset", "_priceInfos", new[] { Price(Tool, 120, 60), Price(ListedBroom, 900, 300) }),
                Rows.Asset<IntrinsicValueDataTable>("IntrinsicValueDataTable", "ValuableItemCategory", valuable,
                    "_records", new[] { Value("Gem", 800), Value("Herb", 48), Value("PortChair", 250), Value("LostChair", 250), Value("ChairRecipe", 50), Value("HealPotion", 200) }),
                Rows.Asset<CurrencyInfoTableAsset>("CurrencyInfoTableAsset", "_fields", new[] { Info(CurrencyAlias.WitchMoney), Info(CurrencyAlias.Money) }),
                Rows.Asset<FishDataTable>("FishDataTable", "_fishDataList", new object[] {
                    Fish("Carp", FishType.Fish, FishGrade.One, Carp, GoldenCarp), Fish("OldBoot", FishType.Item, FishGrade.None, OldBoot, null) }),
                Rows.Asset<CollectiblesCraftingCommonDataTableAsset>("CollectiblesCraftingCommonDataTableAsset", "RecipeItemCategory", recipes),
                Rows.Asset<BroomstickDataTableAsset>("BroomstickDataTableAsset",
                    "_priceTable", new BroomstickPriceTable { [BroomstickGrade.Normal] = Rows.Make<BroomstickGradeRecord>("BasePrice", 1000) },
                    "_statProfileTable", new BroomstickStatProfileTable { [BroomstickType.Balanced] = Rows.Make<BroomstickStatProfile>("PriceMultiplier", 1.2f) },
                    "ColorReformPriceMultiplier", 1.5f),
                Rows.Asset<BroomstickThemeDataTableAsset>("BroomstickThemeDataTableAsset", "_values", new object[] {
                    Rows.Make<BroomstickThemeDataColumns>("_key", "oak", "Grade", BroomstickGrade.Normal, "PriceOffset", 35) }),
                Rows.Asset<BroomstickColorReformTableAsset>("BroomstickColorReformTableAsset", "_values", new object[] {
                    Rows.Make<ColorReformDataColumns>("_key", 601u, "Name", "OakBroom", "ColorVariationInfos", new object[] { Rows.Make<ColorVariationInfo>("VariationID", 602u, "ColorVariationKey", "Red") }),
                    Rows.Make<ColorReformDataColumns>("_key", 602u, "Name", "OakBroom Red", "_sourceItemKey", 601u) }));
        }

        /// <summary>
        /// An id of 0 lets ItemDefinition.Create choose the id; any other value is passed through.
        /// </summary>
        static ItemDefinition Define(string name, ItemCategory category, int value, uint id = 0)
        {
            var definition = id == 0 ? ItemDefinition.Create(name, category) : ItemDefinition.Create(name, category, id);
            if (value > 0) definition.Attributes.SetAttribute(new Attribute<string>("IntrinsicValueKey", name));
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        /// <summary>
        /// Brooms are defined with value 0, so they have no intrinsic key. Their Theme, Grade and
        /// Type match the only rows in the broomstick and theme tables.
        /// </summary>
        static ItemDefinition Broom(string name, uint id, ItemCategory category)
        {
            var broom = Define(name, category, 0, id);
            broom.Attributes.SetAttribute(new Attribute<string>("Theme", "oak"));
            broom.Attributes.SetAttribute(new Attribute<BroomstickGrade>("Grade", BroomstickGrade.Normal));
            broom.Attributes.SetAttribute(new Attribute<BroomstickType>("Type", BroomstickType.Balanced));
            return broom;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The rule table is fetched from the content database that Setup filled.
            var rules = ContentDatabaseHandler.GetTable<ItemPriceRuleTableAsset>(null);
            foreach (var item in All)
            {
                var buy = rules.GetPurchasePrice(item, CurrencyAlias.WitchMoney);
                // The 0.5 passed here is the sale multiplier given to the rules.
                var sell = rules.GetSalePrice(item, CurrencyAlias.WitchMoney, 0.5f);
                output.WriteLine($"{item.name}: buy {buy.Amount} {buy.Currency.name}, sell at 0.5 {sell.Amount}, buy in Money {rules.GetPurchasePrice(item, CurrencyAlias.Money).Amount}");
            }
            return 0;
        }
    }
}
