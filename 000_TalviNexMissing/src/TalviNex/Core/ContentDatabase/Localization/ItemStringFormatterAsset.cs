using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Core.ContentDatabase.Localization
{
    /// <summary>
    /// Makes the name and description of items from their definition, built on the texts of the
    /// string table.
    /// </summary>
    public abstract class ItemStringFormatterAsset : StringFormatterAsset
    {
        public abstract string GetItemName(ItemDefinition itemDefinition, string localizedName);

        public abstract string GetItemDescription(ItemDefinition itemDefinition, string localizedDescription);

        /// <summary>
        /// An item's text needs the item; with none there is nothing to show.
        /// </summary>
        public override string GetString() => string.Empty;
    }
}
