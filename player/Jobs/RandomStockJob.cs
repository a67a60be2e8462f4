// Random stock: Anna's weekly catalogue draws two distinct goods from its pool of three when her dynamic
// catalogues are created (StoreMerchantObject.CreateDynamicCatalog) and fills her "Weekly" collection with them; a
// second creation keeps the session; the session is saved under Anna_Store_Weekly, and after the catalogues are
// destroyed, loading it back lists the same goods again. (The merchant is the merchant job's.)
// With `kinds [seed]`: on the catalogue-actions job's store, Anna also holds the four randomly drawn catalogues (brooms
// by theme grade, furniture recipes of her themes, furniture of her sellable sub categories (the obsolete kind), and
// furniture by theme rarity with one colour per theme); the dynamic-catalogue action creates them (Random seeded,
// default 1) and the job prints each collection's stock; her inventory saver then saves her stock (each catalogue its
// session), her catalogues are destroyed, and the saver loads the saved stock back (first, by its priority), then each
// catalogue's session. (The props' addressables are cleared before and after.)
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using UnityEngine.AddressableAssets;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a merchant's randomly drawn catalogues on the merchant job's scene and takes them
    /// through creation, saving, destruction and loading, writing the stock at each stage to the
    /// output. On the default path, Run calls Setup, which runs the merchant job and then
    /// AddWeekly. It then creates the dynamic catalogue twice, saves and loads through the Weekly
    /// catalogue's SessionSaver component, and destroys the catalogue in between. With "kinds",
    /// AddKinds registers props, global variables, item definitions and content tables, then adds
    /// four catalogue kinds under the same Goods object; Run seeds UnityEngine.Random, creates and
    /// destroys them through the catalogue-actions job, and saves through the inventory saver and
    /// each kind's SessionSaver. Weekly, Kinds and Saver carry the built components from the setup
    /// methods to Stock, KindsStock and Run, so a setup method has to run first.
    /// </summary>
    public static class RandomStockJob
    {
        /// <summary>
        /// Set only by AddWeekly; Listed and Stock dereference it, so calling them before AddWeekly
        /// throws.
        /// </summary>
        public static RandomDrawItemCatalogDefinition Weekly;

        public static void Setup()
        {
            // AddWeekly reads MerchantJob.Anna and its "Goods" child, so the merchant job has to
            // be built first.
            MerchantJob.Setup();
            AddWeekly();
        }

        /// <summary>Anna's weekly catalogue, on a merchant job's Anna.</summary>
        public static void AddWeekly()
        {
            // Three replenishable entries: herb x4, gem x2 and shell x3. With _drawCount 2 below,
            // the catalogue sells two of these three.
            var pool = Rows.Asset<ItemCatalogData>("AnnaWeeklyPool", "_salesItemList", new[] {
                Rows.Make(Rows.Nested(typeof(ItemCatalogData), "SalesItemInfo"), "_itemDefinition", PricesJob.Herb, "_itemCount", 4, "_canReplenish", true),
                Rows.Make(Rows.Nested(typeof(ItemCatalogData), "SalesItemInfo"), "_itemDefinition", PricesJob.Gem, "_itemCount", 2, "_canReplenish", true),
                Rows.Make(Rows.Nested(typeof(ItemCatalogData), "SalesItemInfo"), "_itemDefinition", PricesJob.Shell, "_itemCount", 3, "_canReplenish", true) });
            // The catalogue receives this giver as its _questGiver; AddKinds later looks it up
            // again with GetComponent on the same object.
            var giver = MerchantJob.Anna.gameObject.AddComponent<QuestGiver>();
            giver.id.value = "Anna";
            var weekly = UIJobs.Child(MerchantJob.Anna.transform.Find("Goods").gameObject, "Weekly");
            // Unity defers Awake and OnEnable of components added to an inactive object, so the
            // catalogue first sees its fields when the object is reactivated below.
            weekly.SetActive(false);
            // Its collection name "Weekly" is the name Stock later asks the merchant inventory
            // for. The creation condition is a MerchantCatalogCondition whose Lua text is "true".
            Weekly = UIJobs.Add<RandomDrawItemCatalogDefinition>(weekly, "_questGiver", giver, "_catalogData", pool, "_drawCount", 2,
                "_createCondition", UIJobs.Add<MerchantCatalogCondition>(UIJobs.Child(weekly, "Open"), "_luaCondition", "true"),
                "_itemCollectionName", "Weekly", "_inventoryOfMerchant", MerchantJob.Anna.GetComponent<Inventory>());
            weekly.SetActive(true);
        }

        /// <summary>
        /// Creates a fresh item for each of herb, gem and shell, in that order, and keeps the names
        /// the current catalog lists. It yields an empty string when GetCatalog is not an
        /// ItemCatalog, for example null.
        /// </summary>
        static string Listed() => string.Join(", ", new[] { PricesJob.Herb, PricesJob.Gem, PricesJob.Shell }
            .Where(d => Weekly.GetCatalog() is ItemCatalog c && c.IsListed(Opsive.UltimateInventorySystem.Core.InventorySystemManager.CreateItem(d))).Select(d => d.name));

        public static string Stock()
        {
            // When the merchant has no "Weekly" collection, only CanSell is reported. Otherwise
            // stacks with a positive amount become "name xN", sorted alphabetically so that two
            // draws of the same goods give equal strings; Run compares such strings and relies on
            // the "listed [...]" suffix at the end.
            var collection = MerchantJob.Anna.GetComponent<Inventory>().GetItemCollection("Weekly");
            if (collection == null) return $"sells {Weekly.CanSell}, no weekly collection";
            return $"sells {Weekly.CanSell}, weekly [{string.Join(", ", collection.GetAllItemStacks().Where(s => s.Amount > 0).Select(s => $"{s.Item.name} x{s.Amount}").OrderBy(s => s))}], listed [{Listed()}]";
        }

        /// <summary>
        /// One component per catalogue kind, in the order Brooms, Recipes, Furniture, Themes; each
        /// GameObject name doubles as its collection name in KindsStock.
        /// </summary>
        public static MonoBehaviour[] Kinds;
        /// <summary>
        /// Anna's StoreMerchantInventorySaver under key "Anna_StoreInventory", saved and loaded
        /// only on the "kinds" path.
        /// </summary>
        public static StoreMerchantInventorySaver Saver;

        /// <summary>The catalogue-actions job's store with Anna's four random catalogues, their items and tables.</summary>
        public static void AddKinds()
        {
            // Tuples of id, sub category and theme. Each item built from these gets ID 7301 plus
            // its index, so StockStool is 7301, StockThrone 7304, StockThroneGold 7305 and
            // StockRug 7306; the recipe and colour-reform rows below refer to those indexes and
            // IDs.
            var props = new[] { ("StockStool", "seats", "meadow"), ("StockBench", "seats", "meadow"), ("StockLamp", "lights", "meadow"),
                ("StockThrone", "seats", "castle"), ("StockThroneGold", "seats", "castle"), ("StockRug", "rugs", "castle") };
            // Clearing first leaves only these six props under the prop label; Run clears the
            // registrations again when the "kinds" path ends.
            Addressables.Clear();
            foreach (var (id, sub, theme) in props)
                Addressables.Register(id, Rows.Asset<PropData>(id, "ID", id, "SubCategoryGUID", sub, "ThemeGuid", theme), PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            CatalogActionsJob.Setup();
            var anna = MerchantJob.Anna;
            Saver = UIJobs.Add<StoreMerchantInventorySaver>(anna.gameObject, "m_Key", "Anna_StoreInventory", "m_Inventory", anna.GetComponent<Inventory>());
            // $0001 picks two themes, $0002 two items.
            if (GameplayIngredients.Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            // Any existing handler was destroyed immediately above, so only this prefab's handler
            // remains. Brooms and Themes read their theme pick count from variable 1; Recipes, the
            // Themes item pick count and the merchant's sellable count read variable 2.
            Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata",
                Boot.Variables(GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 2), GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 2))));
            GlobalVariable.Reset();

            // Both categories are registered with the inventory system before Define below creates
            // definitions in them.
            var brooms = ItemCategory.Create("StockBrooms", 3204120313u);
            var furniture = ItemCategory.Create("StockFurniture", 3370104515u);
            foreach (var c in new[] { brooms, furniture }) InventorySystemManager.RegisterItemCategory(c);
            // Creates the definition, sets each given attribute on it and registers it, so
            // catalogues can find it by ID.
            ItemDefinition Define(string name, ItemCategory category, uint id, params AttributeBase[] attributes)
            {
                var d = ItemDefinition.Create(name, category, id);
                foreach (var a in attributes) d.Attributes.SetAttribute(a);
                InventorySystemManager.RegisterItemDefinition(d);
                return d;
            }
            // Each furniture item carries a PropID attribute equal to its prop id, which ties the
            // item to the PropData registered above.
            var items = props.Select((p, i) => Define(p.Item1, furniture, 7301u + (uint)i, new Attribute<string>("PropID", p.Item1))).ToArray();
            // Theme attributes match the broomstick theme rows below. Oak and pine are Normal
            // grade, star is Rare, and the Normal:Rare ratio row is 3:1.
            foreach (var (name, id, theme, type) in new[] { ("StockOakBroom", 7401u, "oak", BroomstickType.Balanced), ("StockOakBroomRed", 7402u, "oak", BroomstickType.Balanced),
                ("StockPineBroom", 7403u, "pine", BroomstickType.Speedy), ("StockStarBroom", 7404u, "star", BroomstickType.Durable) })
                Define(name, brooms, id, new Attribute<string>("Theme", theme), new Attribute<BroomstickType>("Type", type));
            // Builds a recipe row whose output is items[prop], together with a new category-less
            // recipe definition with ID 7501 plus prop. Example: Recipe(2) gives StockLamp, with
            // definition StockLampRecipe 7503 and key "StockLampRecipe".
            object Recipe(int prop) => Rows.Make<CollectiblesCraftingRecipeData>("Type", CollectiblesCraftingRecipeType.GridBuildingProp, "Output", items[prop],
                "RecipeItem", Define(items[prop].name + "Recipe", null, 7501u + (uint)prop), "Key", items[prop].name + "Recipe");
            // A non-zero variant adds one "Gold" colour variation; zero leaves the list empty.
            // Example: Reform(7401, 0, 7402) makes the oak broom a source with the red oak broom
            // as its variant, and Reform(7402, 7401) points back to that source.
            object Reform(uint key, uint source, uint variant = 0) => Rows.Make<ColorReformDataColumns>("_key", key, "Name", key.ToString(), "_sourceItemKey", source,
                "ColorVariationInfos", variant == 0 ? new object[0] : new object[] { Rows.Make<ColorVariationInfo>("VariationID", variant, "ColorVariationKey", "Gold") });
            object Theme(string guid, GridBuildingThemeRarity rarity) => Rows.Make<GridBuildingThemeInfo>("GUID", guid, "_rarity", rarity);
            // The rarity row's type is looked up by name in the GridBuildingInfoTableAsset
            // assembly and built by reflection. Below, Common is given ratio 3 and Uncommon ratio
            // 1.
            object Rarity(GridBuildingThemeRarity rarity, float ratio) => Rows.Make(typeof(GridBuildingInfoTableAsset).Assembly.GetType("TalviNex.Core.ContentDatabase.GridBuildingThemeRarityInfo"), "_rarity", rarity, "_ratio", ratio);
            var database = Resources.Load<ContentDatabaseAsset>(ContentDatabaseAsset.ASSET_PATH);
            // Only StockStool, StockLamp and StockThrone get recipes. Because Recipes is limited
            // to the meadow theme, only the stool and lamp recipes fall in its pool. Meadow is a
            // Common theme and castle an Uncommon one. In the furniture colour-reform row,
            // StockThrone 7304 has StockThroneGold 7305 as its Gold variant.
            Rows.Set(database, "Tables", database.Tables.Concat(new ContentTableBase[] {
                Rows.Asset<BroomstickDataTableAsset>("BroomstickDataTableAsset", "_priceTable", new BroomstickPriceTable {
                    [BroomstickGrade.Normal] = Rows.Make<BroomstickGradeRecord>("RarityRatio", 3f), [BroomstickGrade.Rare] = Rows.Make<BroomstickGradeRecord>("RarityRatio", 1f) }),
                Rows.Asset<BroomstickThemeDataTableAsset>("BroomstickThemeDataTableAsset", "_values", new object[] { Rows.Make<BroomstickThemeDataColumns>("_key", "oak", "Grade", BroomstickGrade.Normal),
                    Rows.Make<BroomstickThemeDataColumns>("_key", "pine", "Grade", BroomstickGrade.Normal), Rows.Make<BroomstickThemeDataColumns>("_key", "star", "Grade", BroomstickGrade.Rare) }),
                Rows.Asset<BroomstickColorReformTableAsset>("BroomstickColorReformTableAsset", "_values", new[] { Reform(7401, 0, 7402), Reform(7402, 7401), Reform(7403, 0), Reform(7404, 0) }),
                Rows.Asset<CollectiblesCraftingRecipeDataTableAsset>("CollectiblesCraftingRecipeDataTableAsset", "_values", new[] { Recipe(0), Recipe(2), Recipe(3) }),
                Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset", "_mainCategoryFields", new object[0], "_subCategoryFields", new object[0],
                    "_themeRarityFields", new[] { Rarity(GridBuildingThemeRarity.Common, 3), Rarity(GridBuildingThemeRarity.Uncommon, 1) },
                    "_themeFields", new SerializableDictionary<string, GridBuildingThemeInfo>(),
                    "_newThemeFields", new[] { Theme("meadow", GridBuildingThemeRarity.Common), Theme("castle", GridBuildingThemeRarity.Uncommon) }),
                Rows.Asset<GridBuildingColorReformTableAsset>("GridBuildingColorReformTableAsset", "_values", new[] { Reform(7304, 0, 7305), Reform(7305, 7304) }) }).ToArray());
            Rows.Set(typeof(ContentDatabaseAsset), "_instance", null);
            // First throws if no merchant info has the key "Anna". The sellable sub categories
            // seats and lights cover the stool, bench, lamp and both thrones but not the rug, and
            // the maximum count comes from variable 2.
            var info = ContentDatabaseHandler.QueryUniqueKeyTable<MerchantInfo>(kvp => kvp.Item1 == "Anna").First();
            Rows.Set(info, "SellableGridBuildingAssetCategories", new[] { "seats", "lights" });
            Rows.Set(info, "_maxSellableGridBuildingAssetCountVariableID", 2);

            // As with Weekly, Goods stays inactive while the four kinds get their fields and is
            // reactivated once all are added.
            var goods = anna.transform.Find("Goods").gameObject;
            goods.SetActive(false);
            var giver = anna.GetComponent<QuestGiver>();
            // Adds a child named after the kind, then adds T with the given fields plus the shared
            // ones: the giver, a "true" condition, the merchant inventory, and a collection name
            // equal to the child's name.
            MonoBehaviour Kind<T>(string name, params object[] fields) where T : DynamicCatalogDefinition
            {
                var go = UIJobs.Child(goods, name);
                return UIJobs.Add<T>(go, fields.Concat(new object[] { "_questGiver", giver, "_createCondition", UIJobs.Add<MerchantCatalogCondition>(UIJobs.Child(go, "Open"), "_luaCondition", "true"),
                    "_itemCollectionName", name, "_inventoryOfMerchant", anna.GetComponent<Inventory>() }).ToArray());
            }
            // Brooms draws among the oak, pine and star themes. Recipes uses meadow only.
            // Furniture gets only the shared fields. Themes draws among meadow and castle, with
            // its theme count from variable 1 and its item count from variable 2.
            Kinds = new[] {
                Kind<RandomBroomstickCatalogDefinition>("Brooms", "<ThemePickCountGlobalVariableID>k__BackingField", 1, "_includedThemes", new System.Collections.Generic.List<string> { "oak", "pine", "star" }),
                Kind<RandomCollectiblesCraftingRecipeCatalogDefinition>("Recipes", "<ThemeGUIDs>k__BackingField", new System.Collections.Generic.List<string> { "meadow" }, "_selectCountGlobalVariable", 2),
#pragma warning disable CS0618 // the obsolete kind, still built
                Kind<RandomGridBuildingCatalogDefinition>("Furniture"),
#pragma warning restore CS0618
                Kind<RandomGridBuildingThemeCatalogDefinition>("Themes", "<ThemeGUIDs>k__BackingField", new System.Collections.Generic.List<string> { "meadow", "castle" },
                    "<ThemePickCountGlobalVariableID>k__BackingField", 1, "<ItemPickCountGlobalVariableID>k__BackingField", 2) };
            goods.SetActive(true);
        }

        /// <summary>
        /// Lists Weekly followed by each kind, joined by "; ". An absent collection reads "name
        /// none"; the others list their sorted stacks with a positive amount.
        /// </summary>
        public static string KindsStock()
        {
            var inventory = MerchantJob.Anna.GetComponent<Inventory>();
            return string.Join("; ", new[] { "Weekly" }.Concat(Kinds.Select(k => k.gameObject.name)).Select(name => inventory.GetItemCollection(name) is ItemCollection c
                ? $"{name} [{string.Join(", ", c.GetAllItemStacks().Where(s => s.Amount > 0).Select(s => $"{s.Item.name} x{s.Amount}").OrderBy(s => s))}]" : $"{name} none"));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "kinds")
            {
                AddKinds();
                // The seed comes from the second argument and defaults to 1; int.Parse throws on a
                // non-numeric seed. Seeding just before creation makes the draws the same for the
                // same seed.
                UnityEngine.Random.InitState(args.Length > 1 ? int.Parse(args[1]) : 1);
                GameplayIngredients.Callable.Call(CatalogActionsJob.Create);
                output.WriteLine("created: " + KindsStock());
                // Her stock through the inventory saver, each catalogue's session through its own saver; the inventory loads first (priority -99).
                var sessions = Kinds.Select(k => (Save.AbstractMonoSavable)k.GetComponents<MonoBehaviour>().First(c => c.GetType().Name == "SessionSaver")).ToArray();
                // The SessionSaver components were collected before the destroy call, so loading
                // goes through the same components that saved.
                Saver.Save();
                // Each session's save result is passed to GlobalVariablesJob.Run, the same way the
                // default path handles Weekly's saver.
                foreach (var session in sessions) GlobalVariablesJob.Run(session.Save());
                GameplayIngredients.Callable.Call(CatalogActionsJob.Destroy);
                output.WriteLine("saved, destroyed: " + KindsStock());
                Saver.Load();
                foreach (var session in sessions) GlobalVariablesJob.Run(session.Load());
                // Also reports whether each kind can sell after loading.
                output.WriteLine($"loaded (priority {Saver.Priority}): {KindsStock()}; sells {string.Join(", ", Kinds.Select(k => $"{k.name} {((DynamicCatalogDefinition)k).CanSell}"))}");
                // Leaves no props registered for whatever runs next.
                Addressables.Clear();
                return 0;
            }
            Setup();
            output.WriteLine("before: " + $"sells {Weekly.CanSell}");
            // Creating a second time lets the output show whether the first draw was kept: "same"
            // is true only if Stock's string is unchanged.
            MerchantJob.Anna.CreateDynamicCatalog();
            var drawn = Stock();
            output.WriteLine("created: " + drawn);
            MerchantJob.Anna.CreateDynamicCatalog();
            output.WriteLine($"created again: same {Stock() == drawn}");
            // The saver is found by its type name. If it is not an AbstractMonoSavable, the "as"
            // cast gives null and the Save call below throws.
            var saver = Weekly.GetComponents<MonoBehaviour>().First(c => c.GetType().Name == "SessionSaver") as Save.AbstractMonoSavable;
            GlobalVariablesJob.Run(saver.Save());
            output.WriteLine($"saved: Anna_Store_Weekly {Save.SaveFunction.KeyExists("Anna_Store_Weekly")}");
            // After destruction, Stock reports either "no weekly collection" or an empty list.
            MerchantJob.Anna.DestroyDynamicCatalog();
            output.WriteLine("destroyed: " + Stock());
            GlobalVariablesJob.Run(saver.Load());
            // "as drawn" is true when the listed goods after loading equal the "listed [...]" part
            // recorded at creation.
            output.WriteLine($"loaded: sells {Weekly.CanSell}, listed [{Listed()}], as drawn {drawn.EndsWith($"listed [{Listed()}]")}");
            return 0;
        }
    }
}
