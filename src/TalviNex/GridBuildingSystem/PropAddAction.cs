/*
 * Consumes one prop-unlocking item by reading its PropID attribute and confirming the prop exists
 * in PropDatabase. It then adds that ID to the player's prop data inventory, removes one item and
 * posts a localized success message that names the prop. The inventory UI is cancelled first and
 * refreshed only on success, so a failed lookup leaves the item in place with the UI already
 * dismissed.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.GridBuildingSystem
{
    public class PropAddAction : ItemAction
    {
        /// <summary>
        /// Table and entry used to build the success message; the prop's Name is passed as its
        /// format argument.
        /// </summary>
        [SerializeField]
        private string _succeedSystemMessageTableReference;
        [SerializeField]
        private string _succeedSystemMessageTableEntryReference;
        
        public PropAddAction()
        {
            m_Name = "AddProp";
        }

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            return true;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            InventoryUIController inventoryUIController = UIManager.GetRootUI("DefaultUI").GetUIController<InventoryUIController>();
            inventoryUIController.Cancel();
            
            // Narrows the item info to an amount of one so only a single item is removed below.
            itemInfo = (1, itemInfo);
            
            if (itemInfo.Item.ItemDefinition.TryGetAttributeValue("PropID", out string id, true))
            {
                // An unknown PropID returns without removing the item or posting a message.
                if (!PropDatabase.TryGet(id, out IGridBuildingAsset prop))
                    return;
                
                PlayerCharacterFinder.GameObject.GetComponentInChildren<PropDataInventoryOwner>(true).Inventory.Add(id);
                itemInfo.ItemCollection?.RemoveItem(itemInfo);
                
                string message = LocalizationSettings.StringDatabase.GetLocalizedString(_succeedSystemMessageTableReference, _succeedSystemMessageTableEntryReference,
                    LocalizationSettings.SelectedLocale, FallbackBehavior.UseProjectSettings, prop.Name);
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Urgent, new SystemMessageFormat(message));
                
                inventoryUIController.Refresh();
            }
            else
                Debug.LogError("[PropAddAction] 아이템 '" + itemInfo.Item.name + "'에 PropID 속성이 없습니다.");
        }
    }
}
