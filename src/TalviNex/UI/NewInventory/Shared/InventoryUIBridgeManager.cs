/*
 * Holds the inventory UI's serialized configuration for other code to read: item action sets, an
 * equipment toggle icon, a sort sound name, input prompt options per UI state, and localized
 * strings for context menu entries and system messages. During Awake, after the base manager's
 * Awake, the item action sets assigned in the Inspector are copied into a table keyed by name, and
 * that table is exposed read-only. Public string constants give group paths and label texts.
 */
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.Core.DataAsset;
using TalviNex.UI.Core;
using TalviNex.UI.Core.UVMP.Shared;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TalviNex.UI.NewInventory.Shared
{
    public class InventoryUIBridgeManager : UISystemBridgeManager<InventoryUISystemBridge, IInventoryPagePresenter>
    {
        #region Constants

        public const string GROUP_RESOURCES = "res";
        public const string GROUP_LOCALIZATION = "loc";
        public const string GROUP_PAGE_INPUT_PROMPTS = "page-prompts";
        /// <summary>
        /// The nested group paths are built by concatenation, so GROUP_LOCALIZATION_CONTEXT_MENU is
        /// "loc" + "/context-menu", giving "loc/context-menu". Changing GROUP_LOCALIZATION changes
        /// both nested paths with it.
        /// </summary>
        public const string GROUP_LOCALIZATION_CONTEXT_MENU = GROUP_LOCALIZATION + "/context-menu";
        public const string GROUP_LOCALIZATION_SYSTEM_MESSAGE = GROUP_LOCALIZATION + "/system-message";

        public const string LABEL_TEXT_LOC_CONTEXT_MENU_USE = "사용하기";
        public const string LABEL_TEXT_LOC_CONTEXT_MENU_EAT = "먹기";
        public const string LABEL_TEXT_LOC_CONTEXT_MENU_EQUIP = "장착하기";
        public const string LABEL_TEXT_LOC_CONTEXT_MENU_UNEQUIP = "해제하기";
        public const string LABEL_TEXT_LOC_CONTEXT_MENU_DROP = "버리기";
        public const string LABEL_TEXT_LOC_CONTEXT_MENU_CANCEL = "취소";
        public const string LABEL_TEXT_LOC_CONTEXT_MENU_PUT_IN = "넣기";
        public const string LABEL_TEXT_LOC_CONTEXT_MENU_PUT_OUT = "빼기";
        public const string LABEL_TEXT_LOC_CONTEXT_MENU_MOVE_ALL = "모두 이동";
        public const string LABEL_TEXT_LOC_CONTEXT_MENU_SELECT_COUNT = "개수 선택";

        // Notification System Messages
        public const string LABEL_TEXT_LOC_SYSTEM_MESSAGE_INVENTORY_SORTED = "인벤토리 정렬 됨";
        public const string LABEL_TEXT_LOC_SYSTEM_MESSAGE_EQUIP_FAILED = "장비 장착 시 인벤토리에 자리가 없어 실패함";
        public const string LABEL_TEXT_LOC_SYSTEM_MESSAGE_UNEQUIP_FAILED = "장비 해제 시 인벤토리에 자리가 없어 실패함";
        public const string LABEL_TEXT_LOC_SYSTEM_MESSAGE_SLOT_DISABLED = "슬롯 비활성화로 이동 불가";
        public const string LABEL_TEXT_LOC_SYSTEM_MESSAGE_PLAYER_NO_SPACE = "플레이어 인벤토리 공간 부족";
        public const string LABEL_TEXT_LOC_SYSTEM_MESSAGE_TRADING_NO_SPACE = "교환 인벤토리 공간 부족";

        // Page Input Prompt Options
        public const string LABEL_TEXT_PAGE_INPUT_PROMPT_PLAYER_INVENTORY = "플레이어 인벤토리일 때";
        public const string LABEL_TEXT_PAGE_INPUT_PROMPT_PLAYER_EQUIPMENT = "플레이어 장비일 때";
        public const string LABEL_TEXT_PAGE_INPUT_PROMPT_TRADING_INVENTORY = "교환 대상 인벤토리일 때";
        public const string LABEL_TEXT_PAGE_INPUT_PROMPT_DRAGGING_ITEM = "아이템을 옮기는 중일 때";
        public const string LABEL_TEXT_PAGE_INPUT_PROMPT_CONTEXT_MENU = "컨텍스트 메뉴가 열려있을 때";

        #endregion Constants

        #region Variables

        /// <summary>
        /// Assigned in the Inspector and read only in Awake, where it fills the lookup table below.
        /// </summary>
        [SerializeField] ItemActionSet[] _itemActionSets;

        /// <summary>
        /// Keyed by each action set's object name, and empty until Awake runs.
        /// </summary>
        Dictionary<string, ItemActionSet> _itemActionSetsTable = new Dictionary<string, ItemActionSet>();

        #endregion Variables

        #region Properties

        /// <summary>
        /// Returns the same dictionary instance, not a copy, so callers see whatever Awake has put
        /// in it; before Awake it is empty.
        /// </summary>
        public IReadOnlyDictionary<string, ItemActionSet> ItemActionSets => _itemActionSetsTable;


        /// <summary>
        /// The field: target puts SerializeField on the compiler-generated backing field, so Unity
        /// serializes the value and shows it in the Inspector while the private setter keeps it
        /// read-only to other code.
        /// </summary>
        [field: SerializeField] public IndexedSpritesAsset ActionIcon_ToggleEquipment { get; private set; }
        [field: SerializeField] public string SortNotificationSoundName { get; private set; }


        /// <summary>
        /// One options entry for each listed UI state; which entry applies is chosen by the code
        /// that reads these properties.
        /// </summary>
        [field: SerializeField] public InventoryPageInputPromptOptions PageInputPromptOptions_PlayerInventory { get; private set; }
        [field: SerializeField] public InventoryPageInputPromptOptions PageInputPromptOptions_PlayerEquipment { get; private set; }
        [field: SerializeField] public InventoryPageInputPromptOptions PageInputPromptOptions_TradingInventory { get; private set; }
        [field: SerializeField] public InventoryPageInputPromptOptions PageInputPromptOptions_DraggingItem { get; private set; }
        [field: SerializeField] public InventoryPageInputPromptOptions PageInputPromptOptions_ContextMenu { get; private set; }



        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_Use { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_Eat { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_Equip { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_Unequip { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_Drop { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_Cancel { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_Place { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_Remove { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_MoveAll { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_ContextMenu_SelectNumber { get; private set; }

        // Notification System Messages
        [field: SerializeField] public LocalizedString LocalizedString_SystemMessage_InventorySorted { get; private set; }
        /// <summary>
        /// FormerlySerializedAs maps data saved under the named backing field onto this property's
        /// backing field, so serialized values stored under that name still load here.
        /// </summary>
        [field: SerializeField, FormerlySerializedAs("<LocalizedString_SystemMessage_MoveBlockedBySlotDisable>k__BackingField")] public LocalizedString LocalizedString_SystemMessage_SlotNotAvailable { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot { get; private set; }
        [field: SerializeField] public LocalizedString LocalizedString_SystemMessage_NotEnoughTradingInventorySlot { get; private set; }

        #endregion Properties

        #region Unity Events

        protected override void Awake()
        {
            // The base manager's Awake runs before the table is filled, so the table is still
            // empty while it runs.
            base.Awake();

            // Clearing first means that if Awake runs again, the table is rebuilt rather than
            // keeping stale entries.
            _itemActionSetsTable.Clear();
            // Assigning through the indexer instead of Add means duplicate names do not throw: if
            // two sets are both named X, the one later in the array replaces the earlier one.
            foreach (ItemActionSet itemActionSet in _itemActionSets)
                _itemActionSetsTable[itemActionSet.name] = itemActionSet;
        }
        #endregion Unity Events
    }
}
