// Item names and descriptions read from the Item string table by the item's asset name.
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class ItemNamesJob
    {
        /// <summary>
        /// Clearing the manager and then reading Instance leaves a fresh, empty manager before the
        /// two definitions are registered. Shell's name entry holds a CRLF line break.
        /// </summary>
        public static void Setup()
        {
            Boot.Start(null, null);
            var strings = LocalizationSettings.StringDatabase;
            strings.AddEntry(StringTableResources.TABLE_ITEM, "Gem_Name", "Gem");
            strings.AddEntry(StringTableResources.TABLE_ITEM, "Gem_Description", "A shining stone");
            strings.AddEntry(StringTableResources.TABLE_ITEM, "Shell_Name", "Sea\r\nShell");
            InventorySystemManager.Clear();
            _ = InventorySystemManager.Instance;
            // The asset name "Gem#2" carries a suffix while the table entries are keyed "Gem", so
            // Run prints which entry the rule derives from the name.
            InventorySystemManager.RegisterItemDefinition(ItemDefinition.Create("Gem#2", null));
            InventorySystemManager.RegisterItemDefinition(ItemDefinition.Create("Shell", null));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var rule = InventoryPredefinedRule.Default;
            var gem = InventorySystemManager.GetItemDefinition("Gem#2");
            // Gem#2 has both a name and a description entry, so all three lookups read real rows.
            output.WriteLine($"Gem#2: entry {rule.GetNameTableEntry(gem)}, name '{rule.GetItemName(gem)}', description '{rule.GetItemDescription(gem)}'");
            // "Missing" is neither registered nor in the table, so the false branch prints "none".
            output.WriteLine($"Shell: {(rule.TryGetItemName("Shell", out var shell) ? $"'{shell}'" : "none")}; Missing: {(rule.TryGetItemName("Missing", out var missing) ? $"'{missing}'" : "none")}");
            return 0;
        }
    }
}
