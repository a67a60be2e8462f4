// Stand-in for Opsive.UltimateInventorySystem.ItemActions.ItemAction (Opsive UIS): an action run on an item by an item user.
using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.ItemActions
{
    [Serializable]
    public abstract class ItemAction
    {
        [SerializeField] protected string m_Name = "Action";
        [NonSerialized] protected bool m_IsInitialized;

        public string Name { get => m_Name; set => m_Name = value; }
        public bool IsInitialized => m_IsInitialized;

        public virtual void Initialize(bool force)
        {
            if (m_IsInitialized && !force) return;
            m_IsInitialized = true;
        }

        public bool CanInvoke(ItemInfo itemInfo, ItemUser itemUser) => CanInvokeInternal(itemInfo, itemUser);

        public bool InvokeAction(ItemInfo itemInfo, ItemUser itemUser)
        {
            if (!CanInvoke(itemInfo, itemUser)) return false;
            InvokeActionInternal(itemInfo, itemUser);
            return true;
        }

        protected virtual bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser) => true;
        protected abstract void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser);
    }
}
