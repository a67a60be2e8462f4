// Stand-in for Opsive.UltimateInventorySystem.ItemActions.DropItemAction (Opsive UIS): takes the item amount out of its collection and, with a pickup prefab set, leaves a copy of it where the user stands.
using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.ItemActions
{
    [Serializable]
    public class DropItemAction : ItemAction
    {
        [SerializeField] protected GameObject m_PickUpItemPrefab;

        public GameObject PickUpItemPrefab { get => m_PickUpItemPrefab; set => m_PickUpItemPrefab = value; }

        public DropItemAction() { m_Name = "Drop"; }

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser) =>
            itemInfo.Item != null && itemInfo.Amount > 0 && itemInfo.ItemCollection != null;

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            var removed = itemInfo.ItemCollection.RemoveItem(itemInfo);
            if (removed.Amount <= 0 || m_PickUpItemPrefab == null) return;
            var position = itemUser != null ? itemUser.transform.position : Vector3.zero;
            UnityEngine.Object.Instantiate(m_PickUpItemPrefab, position, Quaternion.identity).name = $"{removed.Item.name} x{removed.Amount}";
        }
    }
}
