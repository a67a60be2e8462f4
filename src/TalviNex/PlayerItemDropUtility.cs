/*
 * Holds a global drop switch and two checks that decide whether the player may drop an item. Each
 * check returns a localized message from the "UI" table when the drop is refused, or an empty
 * string when it is allowed. The switch starts true when the game starts and can be changed from
 * Lua through SetDropAllowed.
 */
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace TalviNex
{   
    public static class PlayerItemDropUtility
    {
        public const string TABLE_UI = "UI";
        public const string NOT_ALLOWED_MESSAGE_KEY = "SM_NotAllowedDrop";
        public const string NOT_DROPPABLE_MESSAGE_KEY = "SM_UndroppableItem";

        private const string DROPPABLE_ATTRIBUTE = "Droppable";

        public static bool AllowDropInInventoryItem { get; set; }

        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            AllowDropInInventoryItem = true;
        }
        [LuaMethod]
        public static void SetDropAllowed(bool isDropAllowed)
        {
            AllowDropInInventoryItem = isDropAllowed;
        }
        public static bool IsDropAllowed(out string localizedStringMessage)
        {
            localizedStringMessage = AllowDropInInventoryItem ? string.Empty : LocalizationSettings.StringDatabase.GetLocalizedString( TABLE_UI, NOT_ALLOWED_MESSAGE_KEY);

            return AllowDropInInventoryItem;
        }

        public static bool IsCurrentItemDroppable(ItemInfo itemInfo, out string localizedStringMessage)
        {
            // An item is droppable only if it has a bool "Droppable" attribute set to true. A
            // missing attribute or a false value both refuse the drop.
            bool CHECK_BOOL = itemInfo.Item.TryGetAttributeValue<bool>(DROPPABLE_ATTRIBUTE, out bool is_item_droppable) && is_item_droppable;

            localizedStringMessage = CHECK_BOOL ? string.Empty : LocalizationSettings.StringDatabase.GetLocalizedString( TABLE_UI, NOT_DROPPABLE_MESSAGE_KEY);

            return CHECK_BOOL;
        }
    }
}
