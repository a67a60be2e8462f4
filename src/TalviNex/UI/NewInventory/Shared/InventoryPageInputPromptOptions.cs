/*
 * Serializable group of localized input-prompt texts plus a text alignment; the inventory bridge
 * picks one group for the selected inventory and passes it to UIContext.SetInputPrompts.
 */
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.NewInventory.Shared
{
    [Serializable]
    public class InventoryPageInputPromptOptions
    {
        // Const/Readonly
        // Static
        // Variables and properties
        public LocalizedString PromptText_TapSubmit;
        public LocalizedString PromptText_HoldSubmit;
        public LocalizedString PromptText_ToggleInventory;
        public LocalizedString PromptText_ToggleItemInfo;
        public LocalizedString PromptText_Cancel;
        /// <summary>
        /// Starts as lower center unless serialized data sets another anchor.
        /// </summary>
        public TextAnchor Alignment = TextAnchor.LowerCenter;

        // Delegates and events
        // Methods
    }
}
