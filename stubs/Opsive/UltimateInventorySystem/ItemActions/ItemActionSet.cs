// Stand-in for Opsive.UltimateInventorySystem.ItemActions.ItemActionSet (Opsive UIS): actions offered for items of a category.
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.ItemActions
{
    public class ItemActionSet : ScriptableObject
    {
        [SerializeField] protected ItemCategory m_ItemCategory;
        [SerializeField] protected ItemActionCollection m_ItemActionCollection = new ItemActionCollection();

        public ItemCategory ItemCategory { get => m_ItemCategory; set => m_ItemCategory = value; }
        public ItemActionCollection ItemActionCollection => m_ItemActionCollection;
    }
}
