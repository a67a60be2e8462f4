// Stand-in for Opsive.UltimateInventorySystem.ItemActions.ItemUser (Opsive UIS): the component that uses items (the character).
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.ItemActions
{
    public class ItemUser : MonoBehaviour
    {
        [SerializeField] protected Inventory m_Inventory;

        public Inventory Inventory {
            get {
                if (m_Inventory == null) m_Inventory = GetComponent<Inventory>();
                return m_Inventory;
            }
            set => m_Inventory = value;
        }
    }
}
