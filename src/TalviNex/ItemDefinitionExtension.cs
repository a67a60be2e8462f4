using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// An item definition's name, description and icon as the default inventory rule shows them.
    /// </summary>
    public static class ItemDefinitionExtension
    {
        public static string GetItemName(this ItemDefinition itemDefinition) => InventoryPredefinedRule.Default.GetItemName(itemDefinition);

        public static string GetItemDescription(this ItemDefinition itemDefinition) => InventoryPredefinedRule.Default.GetItemDescription(itemDefinition);

        public static Sprite GetItemIcon(this ItemDefinition itemDefinition) => InventoryPredefinedRule.Default.GetItemIcon(itemDefinition);
    }
}
