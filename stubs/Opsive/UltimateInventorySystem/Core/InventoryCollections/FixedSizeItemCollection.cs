// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.FixedSizeItemCollection (the inventory package as the game uses it): a set number of slots, each one stack or empty.
using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    [Serializable]
    public class FixedSizeItemCollection : ItemCollection
    {
        [SerializeField] protected int m_NumberOfStacks;

        public int NumberOfStacks => m_NumberOfStacks;

        public override void Initialize(IInventory owner, bool force = false)
        {
            base.Initialize(owner, force);
            SetNumberOfStacks(m_NumberOfStacks);
        }

        public void SetNumberOfStacks(int count)
        {
            m_NumberOfStacks = Math.Max(0, count);
            while (m_ItemStacks.Count < m_NumberOfStacks) {
                var stack = CreateItemStack();
                stack.Initialize(default, this);
                m_ItemStacks.Add(stack);
            }
            if (m_ItemStacks.Count > m_NumberOfStacks) m_ItemStacks.RemoveRange(m_NumberOfStacks, m_ItemStacks.Count - m_NumberOfStacks);
            UpdateCollection();
        }

        public int ItemStackToIndex(ItemStack itemStack) => itemStack == null ? -1 : m_ItemStacks.IndexOf(itemStack);

        public void CopyItemStacks(FixedSizeItemCollection source)
        {
            if (source == null) return;
            SetNumberOfStacks(source.NumberOfStacks);
            for (int i = 0; i < m_ItemStacks.Count; i++) m_ItemStacks[i].Initialize(source.m_ItemStacks[i].ItemAmount, this);
        }

        protected override void OnStackEmptied(ItemStack stack) => stack.Initialize(default, this);

        protected override ItemInfo AddInternal(ItemInfo originalItemInfo, ItemInfo itemInfo, ItemStack stackTarget, bool notifyAdd = true)
        {
            var item = itemInfo.Item;
            var stack = stackTarget != null && (stackTarget.Item == null || stackTarget.Amount <= 0 || Matches(stackTarget.Item, item)) ? stackTarget : null;
            if (stack == null) stack = m_ItemStacks.Find(s => s.Amount > 0 && Matches(s.Item, item));
            if (stack == null) stack = m_ItemStacks.Find(s => s.Item == null || s.Amount <= 0);
            if (stack == null) return new ItemInfo(item, 0, this);
            return base.AddInternal(originalItemInfo, itemInfo, stack, notifyAdd);
        }

        // With no slot holding the item and none empty, nothing more fits (a restriction may narrow it further).
        public override ItemInfo? CanAddItem(ItemInfo itemInfo)
        {
            var result = base.CanAddItem(itemInfo);
            if (result is { } r && r.ItemStack == null && !m_ItemStacks.Exists(s => s.Item == null || s.Amount <= 0 || Matches(s.Item, r.Item))) return null;
            return result;
        }

        public ItemInfo AddItem(ItemInfo itemInfo, int index)
        {
            if (index < 0 || index >= m_ItemStacks.Count) return new ItemInfo(itemInfo.Item, 0, this);
            return AddItem(itemInfo, m_ItemStacks[index]);
        }

        public ItemInfo RemoveItem(ItemInfo itemInfo, int index)
        {
            if (index < 0 || index >= m_ItemStacks.Count) return new ItemInfo(itemInfo.Item, 0, this);
            return RemoveItem(new ItemInfo(itemInfo.ItemAmount, this, m_ItemStacks[index]));
        }

        public static void Move(ItemCollection from, int fromIndex, ItemCollection to, int toIndex)
        {
            if (!(from is FixedSizeItemCollection source) || !(to is FixedSizeItemCollection target)) return;
            if (fromIndex < 0 || fromIndex >= source.m_ItemStacks.Count || toIndex < 0 || toIndex >= target.m_ItemStacks.Count) return;
            if (source == target && fromIndex == toIndex) return;
            var a = source.m_ItemStacks[fromIndex];
            var b = target.m_ItemStacks[toIndex];
            var aEmpty = a.Item == null || a.Amount <= 0;
            var bEmpty = b.Item == null || b.Amount <= 0;
            if (aEmpty && bEmpty) return;
            if (!aEmpty && !bEmpty && Matches(b.Item, a.Item)) {
                var removed = source.RemoveItem(new ItemInfo(a.ItemAmount, source, a));
                var added = target.AddItem(new ItemInfo(removed.ItemAmount), b);
                if (added.Amount < removed.Amount) source.AddItem(new ItemInfo(removed.Item, removed.Amount - added.Amount), a);
                return;
            }
            var amountA = a.ItemAmount;
            var amountB = b.ItemAmount;
            if (source == target) {
                a.Initialize(amountB, source);
                b.Initialize(amountA, target);
                source.UpdateCollection();
                return;
            }
            if (!aEmpty) source.RemoveInternal(new ItemInfo(amountA, source, a));
            if (!bEmpty) target.RemoveInternal(new ItemInfo(amountB, target, b));
            if (!aEmpty) target.AddInternal(new ItemInfo(amountA), new ItemInfo(amountA, target, b), b);
            if (!bEmpty) source.AddInternal(new ItemInfo(amountB), new ItemInfo(amountB, source, a), a);
        }
    }
}
