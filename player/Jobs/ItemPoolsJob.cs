// The item pooling rules on furniture items: each keeps the items whose prop (found by the item's
// PropID) has the theme, theme rarity, main category or sub category it names; an item with no known prop is dropped.
// The colour-reform rule keeps furniture that is no colour variant of another (the shell is the chair's red variant).
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using TalviNex.ItemPoolingRule;
using UnityEngine.AddressableAssets;

namespace TalviNex.Player
{
    public static class ItemPoolsJob
    {
        /// <summary>
        /// Clears both registries and then builds three props and their items. Two props are chairs
        /// and one is a table; two are forest and one is sea. The items carry IDs 101 (chair), 102
        /// (shell) and 103 (table).
        /// </summary>
        public static void Setup()
        {
            Addressables.Clear();
            InventorySystemManager.Clear();
            foreach (var (id, sub, theme) in new[] { ("Chair01", "chairs", "forest"), ("Table01", "tables", "forest"), ("Shell01", "chairs", "sea") })
            {
                // Each prop goes in under the prop label, with the sub category and theme that the
                // rules filter on.
                Addressables.Register(id, Rows.Asset<PropData>(id, "ID", id, "SubCategoryGUID", sub, "ThemeGuid", theme), PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
                // The IDs matter: the colour-reform rows below are keyed by 101 and 102.
                Rows.Set(Item(id + "Item", id), "m_ID", (uint)(id == "Chair01" ? 101 : id == "Shell01" ? 102 : 103));
            }
            // LostItem names a prop that is never registered, and Apple names none at all.
            Item("LostItem", "Missing01");
            Item("Apple", null);
            object Sub(string guid, string main) => Rows.Make<GridBuildingSubCategoryInfo>("GUID", guid, "MainCategoryGUID", main, "FunctionalPropType", FunctionalPropType.None);
            object Theme(string guid, GridBuildingThemeRarity rarity) => Rows.Make<GridBuildingThemeInfo>("GUID", guid, "_rarity", rarity);
            // Chairs fall under the furniture main category and tables under decor; forest is
            // Uncommon and sea Common.
            Rows.Database(Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset",
                "_mainCategoryFields", new object[] { Rows.Make<GridBuildingMainCategoryInfo>("GUID", "furniture"), Rows.Make<GridBuildingMainCategoryInfo>("GUID", "decor") },
                "_subCategoryFields", new[] { Sub("chairs", "furniture"), Sub("tables", "decor") },
                "_themeRarityFields", new object[0],
                "_themeFields", new SerializableDictionary<string, GridBuildingThemeInfo>(),
                "_newThemeFields", new[] { Theme("forest", GridBuildingThemeRarity.Uncommon), Theme("sea", GridBuildingThemeRarity.Common) }),
                Rows.Asset<GridBuildingColorReformTableAsset>("GridBuildingColorReformTableAsset", "_values", new object[] {
                    Rows.Make<ColorReformDataColumns>("_key", 101u, "Name", "Chair", "ColorVariationInfos", new object[] { Rows.Make<ColorVariationInfo>("VariationID", 102u, "ColorVariationKey", "Red") }),
                    Rows.Make<ColorReformDataColumns>("_key", 102u, "Name", "Red Chair", "_sourceItemKey", 101u) }));
        }

        /// <summary>
        /// Adds the PropID attribute only when a prop ID is given, so Apple is created with no such
        /// attribute.
        /// </summary>
        static ItemDefinition Item(string name, string propID)
        {
            var definition = ItemDefinition.Create(name, null);
            if (propID != null) definition.Attributes.SetAttribute(new Attribute<string>("PropID", propID));
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            void Pool(string label, ItemPoolingRuleBase rule) =>
                output.WriteLine($"{label}: {string.Join(", ", PoolingJob.Module(rule).RequestPooledResult().Select(d => d.name).OrderBy(n => n))}");
            // Of the three props only Shell01 has the sea theme.
            Pool("theme sea", Rows.Make<RestrictGridBuildingThemeRule>("_themeGUID", "sea"));
            // Both forest props, Chair01 and Table01, carry the Uncommon theme.
            Pool("rarity Uncommon", Rows.Make<RestrictGridBuildingRarityRule>("_targetRarity", GridBuildingThemeRarity.Uncommon));
            // Chairs belong to furniture, which covers Chair01 and Shell01 but not Table01, since
            // tables sit under decor.
            Pool("main category furniture", Rows.Make<RestrictGridBuildingMainCategoryRule>("_mainCategoryGUID", "furniture"));
            // Table01 is the only prop in the tables sub category.
            Pool("sub category tables", Rows.Make<RestrictGridBuildingSubCategoryRule>("_subCategoryGUID", "tables"));
            // Shell01Item has ID 102, which the reform table marks as a variant of 101.
            Pool("colour variants left out", new ExcludeGridBuildingColorReformPropRule());
            return 0;
        }
    }
}
