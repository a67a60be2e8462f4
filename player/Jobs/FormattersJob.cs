// Item names and descriptions from the string formatter assets an item names in its "CustomName" /
// "CustomDescription" attributes: a fixed localized text, a random box named from its pool ID (a segment looked up in
// the table its alias names), a collectibles recipe named after the item it crafts, and a furniture prop named from its
// theme and sub category (the theme's override of the template first), its fish and its colour-reform mark.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.Core.DataAsset;
using TalviNex.Core.DataAsset.StringFormatters;
using TalviNex.GridBuildingSystem;
using UnityEngine.AddressableAssets;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Static class that builds string formatter assets and item definitions in memory and returns
    /// the name and description each item gets.
    /// </summary>
    public static class FormattersJob
    {
        public static List<string> Run()
        {
            // CollectiblesJob.Setup runs before any string or item is added here.
            CollectiblesJob.Setup();
            var strings = LocalizationSettings.StringDatabase;
            foreach (var (key, text) in new[] { ("Chair_Name", "Chair"), ("ChairRecipe_Name", "Recipe item"), ("FishBox_Name", "Box"), ("FishBox_Description", "A box"),
                ("GemBox_Name", "Box"), ("Letter_Name", "Letter") })
                strings.AddEntry(StringTableResources.TABLE_ITEM, key, text);
            // These are format templates: the formatters fill {outputItem}, {aliasedPoolName},
            // {poolID_4} and {poolID} from the item.
            foreach (var (key, text) in new[] { ("Recipe", "{outputItem} Recipe"), ("Box", "{aliasedPoolName} Box #{poolID_4}"), ("BoxInfo", "Holds one of pool {poolID}"),
                ("Letter", "A Sealed Letter") })
                strings.AddEntry("Formats", key, text);
            strings.AddEntry("FishNames", "Carp", "Carp");

            // A single alias sends the pool segment "Fish" to the FishNames table, which holds
            // "Carp". GemBox's "Gem" has no alias.
            var alias = Rows.Nested(typeof(RandomBoxItemStringFormatterAsset), "SecondIDToThirdIDTableAlias");
            var box = Rows.Asset<RandomBoxItemStringFormatterAsset>("RandomBoxNames", "NameTemplate", new LocalizedString("Formats", "Box"),
                "DescriptionTemplate", new LocalizedString("Formats", "BoxInfo"), "_poolIDAliases", new[] { Rows.Make(alias, "Key", "Fish", "Table", "FishNames") });
            var recipe = Rows.Asset<CollectiblesCraftingRecipeItemStringFormatterAsset>("RecipeNames", "NameFormatTemplate", new LocalizedString("Formats", "Recipe"));
            var letter = Rows.Asset<LocalizedStringFormatterAsset>("LetterName", "LocalizedString", new LocalizedString("Formats", "Letter"));

            // Reuses a definition already registered under the name, or else creates one.
            // RandomItemPoolID and CustomDescription are set only when given.
            ItemDefinition Define(string name, string poolID, StringFormatterAsset names, StringFormatterAsset descriptions = null)
            {
                var definition = InventorySystemManager.GetItemDefinition(name) ?? ItemDefinition.Create(name, null);
                InventorySystemManager.RegisterItemDefinition(definition);
                if (poolID != null) definition.Attributes.SetAttribute(new Attribute<string>("RandomItemPoolID", poolID));
                definition.Attributes.SetAttribute(new Attribute<StringFormatterAsset>("CustomName", names));
                if (descriptions != null) definition.Attributes.SetAttribute(new Attribute<StringFormatterAsset>("CustomDescription", descriptions));
                return definition;
            }
            var rule = InventoryPredefinedRule.Default;
            string Show(ItemDefinition item) => $"{item.name}: '{rule.GetItemName(item)}', '{rule.GetItemDescription(item)}'";
            // FishBox uses the box formatter for both its name and its description. GemBox has no
            // description formatter. ChairRecipe and Letter take their names from the recipe
            // formatter and the fixed text.
            return new List<string>
            {
                Show(Define("FishBox", "Box_Lucky_Fish_Carp_7", box, box)),
                Show(Define("GemBox", "Box_Lucky_Gem_Ruby_2", box)),
                Show(Define("ChairRecipe", null, recipe)),
                Show(Define("Letter", null, letter)),
            };
        }

        /// <summary>Props Chair01 and Lamp01 (forest theme, whose lamps have their own template) and Frame_Fish_Carp_Red;
        /// the items name their prop, and item 502 is the red variant of item 501 in the colour reform table.</summary>
        public static List<string> PropNames()
        {
            // Addressables are cleared first, so only these three forest props are registered
            // under the prop label.
            Addressables.Clear();
            foreach (var (id, sub) in new[] { ("Chair01", "chairs"), ("Lamp01", "lamps"), ("Frame_Fish_Carp_Red", "frames") })
                Addressables.Register(id, Rows.Asset<PropData>(id, "ID", id, "SubCategoryGUID", sub, "ThemeGuid", "forest", "Tiles", new object[0]), PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            var strings = LocalizationSettings.StringDatabase;
            // "Named" serves the chair and lamp sub categories, "LampName" is the forest theme's
            // lamp override, and "Default" carries the fish and prop ID placeholders.
            foreach (var (key, text) in new[] { ("Forest", "Forest"), ("Chair", "Chair"), ("Lamp", "Lamp"), ("Frame", "Frame"), ("Named", "{theme} {category}{reform}"),
                ("LampName", "{category} of the {theme}"), ("Default", "{category} with {fishName} ({propID_1})") })
                strings.AddEntry("Props", key, text);
            LocalizedString Text(string key) => new LocalizedString("Props", key);
            // A null template becomes an empty LocalizedString. Frames are the only sub category
            // with no template of their own.
            object Sub(string guid, string name, string template) => Rows.Make<GridBuildingSubCategoryInfo>("GUID", guid, "MainCategoryGUID", "furniture",
                "LocalizedName", Text(name), "NameFormatTemplate", template == null ? new LocalizedString() : Text(template));
            // The forest theme replaces the lamps' "Named" template with "LampName".
            var lampOverride = Rows.Make<GridBuildingThemeInfo.NameFormatOverride>("SubCategoryGUID", "lamps", "NameFormatTemplate", Text("LampName"));
            // In the colour reform table, 501 lists 502 as its red variant, and 502 names 501 as
            // its source.
            Rows.Database(
                Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset", "DefaultItemNameFormatTemplate", Text("Default"),
                    "_mainCategoryFields", new object[] { Rows.Make<GridBuildingMainCategoryInfo>("GUID", "furniture", "Editor_DisplayName", "Furniture") },
                    "_subCategoryFields", new[] { Sub("chairs", "Chair", "Named"), Sub("lamps", "Lamp", "Named"), Sub("frames", "Frame", null) },
                    "_themeRarityFields", new object[0], "_themeFields", new SerializableDictionary<string, GridBuildingThemeInfo>(),
                    "_newThemeFields", new object[] { Rows.Make<GridBuildingThemeInfo>("GUID", "forest", "LocalizedName", Text("Forest"), "NameFormatOverrides", new[] { lampOverride }) }),
                Rows.Asset<WorkbenchTableAsset>("WorkbenchTableAsset", "_keys", new object[0], "_values", new object[0]),
                Rows.Asset<GridBuildingColorReformTableAsset>("GridBuildingColorReformTableAsset", "_values", new object[] {
                    Rows.Make<ColorReformDataColumns>("_key", 501u, "Name", "Chair01", "ColorVariationInfos", new object[] { Rows.Make<ColorVariationInfo>("VariationID", 502u, "ColorVariationKey", "Red") }),
                    Rows.Make<ColorReformDataColumns>("_key", 502u, "Name", "Chair01 Red", "_sourceItemKey", 501u) }));
            // The formatter is created with no fields set, so every template it uses comes from
            // the registered tables.
            var names = Rows.Asset<GridBuildingItemStringFormatterAsset>("PropNames");
            var rule = InventoryPredefinedRule.Default;
            string Show(string name, uint id, string propID)
            {
                var item = ItemDefinition.Create(name, null, id);
                item.Attributes.SetAttribute(new Attribute<string>("PropID", propID));
                item.Attributes.SetAttribute(new Attribute<StringFormatterAsset>("CustomName", names));
                return $"{name}: '{rule.GetItemName(item)}'";
            }
            // Chair01_Red (502) still points at the Chair01 prop, so only its reform entry sets it
            // apart. Ghost points at Missing01, which is never registered.
            return new List<string> { string.Join("; ", Show("Chair01", 501, "Chair01"), Show("Chair01_Red", 502, "Chair01"), Show("Lamp01", 503, "Lamp01"),
                Show("CarpFrame", 504, "Frame_Fish_Carp_Red"), Show("Ghost", 505, "Missing01")) };
        }

        /// <summary>Broomsticks named "{theme} {type}{reform}": an oak balanced broom (item 601) and its red variant (602), one with an
        /// unknown theme and one without a theme attribute.</summary>
        public static string BroomNames()
        {
            var strings = LocalizationSettings.StringDatabase;
            foreach (var (key, text) in new[] { ("Oak", "Oak"), ("Balanced", "Broom"), ("Name", "{theme} {type}{reform}") })
                strings.AddEntry("Brooms", key, text);
            LocalizedString Text(string key) => new LocalizedString("Brooms", key);
            // Only the Balanced type has a stat profile, and its name string is "Broom".
            var profiles = new BroomstickStatProfileTable { [BroomstickType.Balanced] = Rows.Make<BroomstickStatProfile>("NameString", Text("Balanced")) };
            Rows.Database(
                Rows.Asset<BroomstickDataTableAsset>("BroomstickDataTableAsset", "_statProfileTable", profiles),
                Rows.Asset<BroomstickThemeDataTableAsset>("BroomstickThemeDataTableAsset", "_values", new object[] { Rows.Make<BroomstickThemeDataColumns>("_key", "oak", "NameString", Text("Oak")) }),
                Rows.Asset<BroomstickColorReformTableAsset>("BroomstickColorReformTableAsset", "_values", new object[] {
                    Rows.Make<ColorReformDataColumns>("_key", 601u, "Name", "OakBroom", "ColorVariationInfos", new object[] { Rows.Make<ColorVariationInfo>("VariationID", 602u, "ColorVariationKey", "Red") }),
                    Rows.Make<ColorReformDataColumns>("_key", 602u, "Name", "OakBroom Red", "_sourceItemKey", 601u) }));
            var names = Rows.Asset<BroomstickItemStringFormatterAsset>("BroomNames", "NameFormatTemplate", Text("Name"));
            var rule = InventoryPredefinedRule.Default;
            string Show(string name, uint id, string theme)
            {
                var item = ItemDefinition.Create(name, null, id);
                // PlainBroom passes null, so it is left with no Theme attribute at all.
                if (theme != null) item.Attributes.SetAttribute(new Attribute<string>("Theme", theme));
                item.Attributes.SetAttribute(new Attribute<BroomstickType>("Type", BroomstickType.Balanced));
                item.Attributes.SetAttribute(new Attribute<StringFormatterAsset>("CustomName", names));
                return $"{name}: '{rule.GetItemName(item)}'";
            }
            // PineBroom's "pine" has no row in the theme table, which holds only "oak".
            return string.Join("; ", Show("OakBroom", 601, "oak"), Show("OakBroom_Red", 602, "oak"), Show("PineBroom", 603, "pine"), Show("PlainBroom", 604, null));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Lines are printed in this order: the items from Run, then the props, then the single
            // broom line.
            foreach (var line in Run().Concat(PropNames()).Append(BroomNames())) output.WriteLine(line);
            return 0;
        }
    }
}
