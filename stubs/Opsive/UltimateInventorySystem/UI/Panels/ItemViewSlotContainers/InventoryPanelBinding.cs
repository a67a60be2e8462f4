// Stand-in for Opsive.UltimateInventorySystem.UI.Panels.ItemViewSlotContainers.InventoryPanelBinding (Opsive UIS UI): a panel binding told of its inventory and of opening/closing.
using UnityEngine;

namespace Opsive.UltimateInventorySystem.UI.Panels.ItemViewSlotContainers
{
    public abstract class InventoryPanelBinding : MonoBehaviour
    {
        [SerializeField] protected Core.InventoryCollections.Inventory m_Inventory;

        public Core.InventoryCollections.Inventory Inventory => m_Inventory;

        public virtual void BindInventory(Core.InventoryCollections.Inventory inventory)
        {
            m_Inventory = inventory;
            OnInventoryBound();
        }

        public virtual void OnOpen() { }
        public virtual void OnClose() { }
        protected abstract void OnInventoryBound();
    }
}
