// Job 21 (025): item names and descriptions from the string formatter assets an item names in its "CustomName" /
// "CustomDescription" attributes: a fixed localized text, a random box named from its pool ID (a segment looked up in
// the table its alias names), and a collectibles recipe named after the item it crafts.
using System.Collections.Generic;
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.DataAsset;
using TalviNex.Core.DataAsset.StringFormatters;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class FormattersJob
    {
        public static List<string> Run()
        {
            CollectiblesJob.Setup();
            var strings = LocalizationSettings.StringDatabase;
            foreach (var (key, text) in new[] { ("Chair_Name", "Chair"), ("ChairRecipe_Name", "Recipe item"), ("FishBox_Name", "Box"), ("FishBox_Description", "A box"),
                ("GemBox_Name", "Box"), ("Letter_Name", "Letter") })
                strings.AddEntry(StringTableResources.TABLE_ITEM, key, text);
            foreach (var (key, text) in new[] { ("Recipe", "{outputItem} Recipe"), ("Box", "{aliasedPoolName} Box #{poolID_4}"), ("BoxInfo", "Holds one of pool {poolID}"),
                ("Letter", "A Sealed Letter") })
                strings.AddEntry("Formats", key, text);
            strings.AddEntry("FishNames", "Carp", "Carp");

            var alias = Rows.Nested(typeof(RandomBoxItemStringFormatterAsset), "SecondIDToThirdIDTableAlias");
            var box = Rows.Asset<RandomBoxItemStringFormatterAsset>("RandomBoxNames", "NameTemplate", new LocalizedString("Formats", "Box"),
                "DescriptionTemplate", new LocalizedString("Formats", "BoxInfo"), "_poolIDAliases", new[] { Rows.Make(alias, "Key", "Fish", "Table", "FishNames") });
            var recipe = Rows.Asset<CollectiblesCraftingRecipeItemStringFormatterAsset>("RecipeNames", "NameFormatTemplate", new LocalizedString("Formats", "Recipe"));
            var letter = Rows.Asset<LocalizedStringFormatterAsset>("LetterName", "LocalizedString", new LocalizedString("Formats", "Letter"));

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
            return new List<string>
            {
                Show(Define("FishBox", "Box_Lucky_Fish_Carp_7", box, box)),
                Show(Define("GemBox", "Box_Lucky_Gem_Ruby_2", box)),
                Show(Define("ChairRecipe", null, recipe)),
                Show(Define("Letter", null, letter)),
            };
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
