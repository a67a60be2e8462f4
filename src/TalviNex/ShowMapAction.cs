/*
 * Dismisses the inventory UI's current interaction and opens the configured popup prefab through
 * PopupFactory; the item is not removed.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using UnityEngine;

namespace TalviNex
{
    public class ShowMapAction : ItemAction
    {
        /// <summary>
        /// Prefab handed to PopupFactory.Show on every use.
        /// </summary>
        [SerializeField]
        private PopupBase _popupPrefab;

        public ShowMapAction()
        {
            m_Name = "ShowMap";
        }

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            return true;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            UIManager.GetRootUI("DefaultUI").GetUIController<InventoryUIController>().Cancel();
            
            PopupFactory.Show(_popupPrefab, false);
        }
    }
}
