// Stand-in for Opsive.UltimateInventorySystem.Core.ItemObject (Opsive UIS): a scene component holding an item and an amount.
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core
{
    /// <summary>
    /// Holds an item and an amount, 1 by default; ValidateItem drops an item that is not
    /// initialized.
    /// </summary>
    public class ItemObject : MonoBehaviour
    {
        [SerializeField] protected int m_Amount = 1;
        protected Item m_Item;

        public Item Item => m_Item;
        public int Amount => m_Amount;
        public ItemInfo ItemInfo => new ItemInfo(m_Item, m_Amount);
        protected ItemInfo m_ItemInfo => ItemInfo;

        public virtual void SetItem(Item item) => m_Item = item;

        public void ValidateItem()
        {
            if (m_Item != null && !m_Item.IsInitialized) m_Item = null;
        }
        public virtual void SetAmount(int amount) => m_Amount = amount;
    }
}
