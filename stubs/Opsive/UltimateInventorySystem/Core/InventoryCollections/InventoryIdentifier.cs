// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.InventoryIdentifier (Opsive UIS): gives an inventory an ID in the manager's register.
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    public class InventoryIdentifier : MonoBehaviour
    {
        [SerializeField] protected uint m_ID = 1;
        [SerializeField] protected Inventory m_Inventory;
        [SerializeField] protected CurrencyOwner m_CurrencyOwner;

        public uint ID {
            get => m_ID;
            set {
                InventorySystemManager.InventoryIdentifierRegister.Unregister(this);
                m_ID = value;
                InventorySystemManager.InventoryIdentifierRegister.Register(this);
            }
        }

        public Inventory Inventory {
            get {
                if (m_Inventory == null) m_Inventory = GetComponent<Inventory>();
                return m_Inventory;
            }
            set => m_Inventory = value;
        }

        public CurrencyOwner CurrencyOwner {
            get {
                if (m_CurrencyOwner == null) m_CurrencyOwner = GetComponent<CurrencyOwner>();
                return m_CurrencyOwner;
            }
            set => m_CurrencyOwner = value;
        }

        protected virtual void Awake() => InventorySystemManager.InventoryIdentifierRegister.Register(this);

        protected virtual void OnDestroy() => InventorySystemManager.InventoryIdentifierRegister.Unregister(this);
    }
}
