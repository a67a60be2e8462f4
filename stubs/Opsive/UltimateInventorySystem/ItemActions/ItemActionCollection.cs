// Stand-in for Opsive.UltimateInventorySystem.ItemActions.ItemActionCollection (Opsive UIS): the ordered actions of a set.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.ItemActions
{
    [Serializable]
    public class ItemActionCollection : IReadOnlyList<ItemAction>
    {
        [SerializeField] protected List<ItemAction> m_ItemActions = new List<ItemAction>();

        public int Count => m_ItemActions.Count;
        public ItemAction this[int index] => m_ItemActions[index];

        public void Add(ItemAction action) { if (action != null) m_ItemActions.Add(action); }

        public void Initialize(bool force = false)
        {
            foreach (var a in m_ItemActions) a?.Initialize(force);
        }

        public IEnumerator<ItemAction> GetEnumerator() => m_ItemActions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
