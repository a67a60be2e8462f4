// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlotCollection (Opsive UIS): one stack per slot of an ItemSlotSet.
using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    [Serializable]
    public class ItemSlotCollection : ItemCollection
    {
        [SerializeField] protected ItemSlotSet m_ItemSlotSet;

        public ItemSlotSet ItemSlotSet { get => m_ItemSlotSet; set { m_ItemSlotSet = value; EnsureSlots(); } }
        public int SlotCount => m_ItemSlotSet != null ? m_ItemSlotSet.ItemSlots.Count : 0;

        public override void Initialize(IInventory owner, bool force = false)
        {
            base.Initialize(owner, force);
            EnsureSlots();
        }

        protected void EnsureSlots()
        {
            while (m_ItemStacks.Count < SlotCount) {
                var stack = CreateItemStack();
                stack.Initialize(default, this);
                m_ItemStacks.Add(stack);
            }
        }

        protected override void OnStackEmptied(ItemStack stack) => stack.Initialize(default, this);

        public int GetItemSlotIndex(ItemStack itemStack) => itemStack == null ? -1 : m_ItemStacks.IndexOf(itemStack);

        public ItemStack GetItemStackAtSlot(int slotIndex)
        {
            EnsureSlots();
            if (slotIndex < 0 || slotIndex >= m_ItemStacks.Count) return null;
            var stack = m_ItemStacks[slotIndex];
            return stack.Item != null && stack.Amount > 0 ? stack : null;
        }

        public ItemInfo GetItemInfoAtSlot(int slotIndex)
        {
            var stack = GetItemStackAtSlot(slotIndex);
            return stack != null ? stack.ItemInfo : ItemInfo.None;
        }

        public int GetTargetSlotIndex(Item item)
        {
            if (item == null || m_ItemSlotSet == null) return -1;
            var fallback = -1;
            for (int i = 0; i < SlotCount; i++) {
                var category = m_ItemSlotSet.ItemSlots[i].Category;
                if (category == null || !category.InherentlyContains(item)) continue;
                var stack = GetItemStackAtSlot(i);
                if (stack == null || Matches(stack.Item, item)) return i;
                if (fallback < 0) fallback = i;
            }
            return fallback;
        }

        public override ItemInfo AddItem(ItemInfo itemInfo, ItemStack stackTarget = null)
        {
            var index = stackTarget != null ? m_ItemStacks.IndexOf(stackTarget) : -1;
            if (index < 0) index = GetTargetSlotIndex(itemInfo.Item);
            return AddItem(itemInfo, index);
        }

        public ItemInfo AddItem(ItemInfo itemInfo, int slotIndex)
        {
            EnsureSlots();
            if (itemInfo.Item == null || itemInfo.Amount <= 0 || slotIndex < 0 || slotIndex >= m_ItemStacks.Count) return new ItemInfo(itemInfo.Item, 0, this);
            var stack = m_ItemStacks[slotIndex];
            if (stack.Item != null && stack.Amount > 0 && !Matches(stack.Item, itemInfo.Item)) return new ItemInfo(itemInfo.Item, 0, this);
            var allowed = CanAddItem(new ItemInfo(itemInfo.ItemAmount, this, stack));
            if (!allowed.HasValue || allowed.Value.Amount <= 0) return new ItemInfo(itemInfo.Item, 0, this);
            return AddInternal(itemInfo, new ItemInfo(allowed.Value.ItemAmount, this, stack), stack);
        }

        public ItemInfo RemoveItem(int slotIndex, int amount = -1)
        {
            var stack = GetItemStackAtSlot(slotIndex);
            if (stack == null) return ItemInfo.None;
            if (amount < 0 || amount > stack.Amount) amount = stack.Amount;
            return RemoveItem(new ItemInfo(stack.Item, amount, this, stack));
        }

        public void SwapItemSlot(int indexA, int indexB)
        {
            EnsureSlots();
            if (indexA < 0 || indexB < 0 || indexA >= m_ItemStacks.Count || indexB >= m_ItemStacks.Count || indexA == indexB) return;
            (m_ItemStacks[indexA], m_ItemStacks[indexB]) = (m_ItemStacks[indexB], m_ItemStacks[indexA]);
            UpdateCollection();
        }
    }
}
