using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Core.DataAsset
{
    /// <summary>
    /// A string formatter for an item: it builds the item's name (and optionally its description) from the
    /// item's attributes, given the plain localized text to fall back on.
    /// </summary>
    public abstract class ItemStringFormatterAsset : StringFormatterAsset
    {
        public abstract string GetItemName(ItemDefinition itemDefinition, string localizedName);

        public virtual string GetItemDescription(ItemDefinition itemDefinition, string localizedDescription)
        {
            return localizedDescription;
        }

        /// <summary>
        /// Without an item there is nothing to format.
        /// </summary>
        public override string GetString() => string.Empty;
    }
}
