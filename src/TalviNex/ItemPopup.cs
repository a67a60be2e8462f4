/*
 * Shows a popup for one inventory item, closed by a single button. It fills in the item's slot,
 * name and description, an optional stamina-recovery row and a set of store signs. The static Show
 * overloads hand PopupFactory.Show the item, the button callback, an optional close callback and a
 * trailing bool, in the order Initialized reads them back from args. Initialized tells the two
 * layouts apart by checking whether args[2] is an Action.
 */
using System;
using System.Linq;
using UnityEngine;
using TMPro;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;

namespace TalviNex
{
    public class ItemPopup : AnimatedPopup
    {
        [SerializeField] private ItemSlotUIView _itemSlot;
        [SerializeField] private TMP_Text _itemName;
        [SerializeField] private TMP_Text _itemDescription;
        [SerializeField] private GameObject _staminaObject;
        [SerializeField] private TextMeshProUGUI _staminaText;
        /// <summary>
        /// Only items whose category falls under this one show the stamina row.
        /// </summary>
        [SerializeField] private ItemCategory _staminaCategory;
        [SerializeField] private SelectableUiElement _button;
        /// <summary>
        /// All signs share one on/off state, taken from the trailing bool given to Show.
        /// </summary>
        [SerializeField] private GameObject[] _storeSigns;

        /// <summary>
        /// Set once by LoadDefaultPrefab and used whenever Show gets no prefab.
        /// </summary>
        private static ItemPopup _defaultPopupPrefab = null;
        [RuntimeInitializeOnLoadMethod]
        private static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<ItemPopup>();
        }

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        { 
            base.Initialized(navigationalUIStack, args);
            
            // This is a hard cast, so args[0] must hold an ItemInfo; every Show overload puts it
            // first.
            Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo itemInfo = (Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo)args[0];
            _itemSlot.SetItem(itemInfo);
            _itemName.text = InventoryPredefinedRule.Default.GetItemName(itemInfo.Item);
            _itemDescription.text = InventoryPredefinedRule.Default.GetItemDescription(itemInfo.Item);
            // For such items the row shows the item's int attribute EatStaminaRecovery.
            if (_staminaCategory.InherentlyContains(itemInfo.Item.Category))
            {
                _staminaObject.gameObject.SetActive(true);
                _staminaText.text = itemInfo.Item.GetAttribute<Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<int>>("EatStaminaRecovery").GetValue().ToString();
            }
            else
            {
                _staminaObject.gameObject.SetActive(false);
            }
            UnityEngine.Events.UnityAction callback = args[1] as UnityEngine.Events.UnityAction;
            // Submit and cancel both close the popup and run the same button callback.
            _button.SubmitEvent.AddListener(() => CloseWithCallback(callback));
            _button.CancelEvent.AddListener(() => CloseWithCallback(callback));

            object signActivate = null;
            // With a close callback the args are [item, callback, Action, bool], so the flag is
            // args[3]. Without one they are [item, callback, bool], so the flag is args[2].
            // ElementAtOrDefault gives null past the end of args.
            if(args[2] is Action completelyCloseCallback)
            {
                AddCompletelyCloseCallback(completelyCloseCallback);
                signActivate = args.ElementAtOrDefault(3);
            }
            else
            {
                signActivate = args.ElementAtOrDefault(2);
            }
            foreach(GameObject sign in _storeSigns)
            {
                // A null flag hides the signs. For example, Show(true, info, cb) sends false at
                // args[2], so every sign is switched off.
                sign.SetActive(signActivate is not null && (bool)signActivate);
            }
            
        }

        /// <summary>
        /// Only a null prefab reference falls back to the default prefab.
        /// </summary>
        public static void Show(ItemPopup popupPrefab, bool hideOtherUIs, Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo itemInfo, UnityEngine.Events.UnityAction buttonCallback, bool sendMailWithRemains = false)
        {
            PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, itemInfo, buttonCallback, sendMailWithRemains);
        }

        public static void Show(bool hideOtherUIs, Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo itemInfo, UnityEngine.Events.UnityAction buttonCallback, bool sendMailWithRemains = false)
        {
            PopupFactory.Show(_defaultPopupPrefab, hideOtherUIs, itemInfo, buttonCallback, sendMailWithRemains);
        }

        public static void Show(bool hideOtherUIs, Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo itemInfo, UnityEngine.Events.UnityAction buttonCallback, Action closedCallback, bool sendMailWithRemains = false)
        {
            PopupFactory.Show(_defaultPopupPrefab, hideOtherUIs, itemInfo, buttonCallback, closedCallback, sendMailWithRemains);
        }
    }
}
