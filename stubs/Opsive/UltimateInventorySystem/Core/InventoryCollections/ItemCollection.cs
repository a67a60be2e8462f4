// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemCollection (Opsive UIS): item stacks with add/remove/give and their events.
using System;
using System.Collections.Generic;
using Opsive.Shared.Utility;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    [Serializable]
    public class ItemCollection
    {
        public const string c_OnAddEvent = "Inventory_OnAdd_ItemInfo_ItemStack";
        public const string c_OnRemoveEvent = "Inventory_OnRemove_ItemInfo";
        public const string c_OnInventoryUpdateEvent = "Inventory_OnUpdate";
        public const string c_OnUpdateEvent = "ItemCollection_OnUpdate";

        [SerializeField] protected string m_Name = "Default";
        [SerializeField] protected ItemCollectionPurpose m_Purpose = ItemCollectionPurpose.None;
        [NonSerialized] protected IInventory m_Inventory;
        /// <summary>
        /// In this stub a collection has no default loadout, so its stacks start empty and are
        /// filled only by AddItem; in Opsive UIS a collection can be given a default loadout of
        /// item amounts that the inventory loads into it.
        /// </summary>
        [NonSerialized] protected List<ItemStack> m_ItemStacks = new List<ItemStack>();
        [NonSerialized] protected bool m_Initialized;

        public event Action<ItemInfo, ItemStack> OnItemAdded;
        public event Action<ItemInfo> OnItemRemoved;
        public event Action OnItemCollectionUpdate;

        public string Name { get => m_Name; set => m_Name = value; }
        public void SetName(string name) => m_Name = name;
        public ItemCollectionPurpose Purpose { get => m_Purpose; set => m_Purpose = value; }
        public IInventory Inventory => m_Inventory;
        public ItemCollectionID ID => new ItemCollectionID(m_Name, m_Purpose);
        public bool IsInitialized => m_Initialized;
        public bool IsEmpty => m_ItemStacks.TrueForAll(s => s.Item == null || s.Amount <= 0);

        public virtual void Initialize(IInventory owner, bool force = false)
        {
            if (m_Initialized && !force && owner == m_Inventory) return;
            m_Inventory = owner;
            m_ItemStacks ??= new List<ItemStack>();
            m_Initialized = true;
        }

        public virtual IReadOnlyList<ItemStack> GetAllItemStacks() => m_ItemStacks;
        public int GetItemStackCount() => m_ItemStacks.Count;
        public bool ContainsItemStack(ItemStack itemStack) => itemStack != null && m_ItemStacks.Contains(itemStack);

        protected static bool Matches(Item stackItem, Item item) => stackItem != null && item != null && (ReferenceEquals(stackItem, item) || stackItem.StackableEquivalentTo(item));

        public virtual ItemInfo? CanAddItem(ItemInfo itemInfo)
        {
            if (itemInfo.Item == null || itemInfo.Amount <= 0) return null;
            return m_Inventory != null ? m_Inventory.CanAddItem(itemInfo, this) : itemInfo;
        }

        public virtual ItemInfo? RemoveItemCondition(ItemInfo itemInfo)
        {
            if (itemInfo.Item == null || itemInfo.Amount <= 0) return null;
            var stack = itemInfo.ItemStack != null && ContainsItemStack(itemInfo.ItemStack) && Matches(itemInfo.ItemStack.Item, itemInfo.Item) ? itemInfo.ItemStack : null;
            var available = stack != null ? stack.Amount : GetItemAmount(itemInfo.Item);
            if (available <= 0) return null;
            var result = new ItemInfo(new ItemAmount(stack?.Item ?? itemInfo.Item, Math.Min(available, itemInfo.Amount)), this, stack);
            return m_Inventory != null ? m_Inventory.CanRemoveItem(result) : result;
        }

        public virtual ItemInfo? CanRemoveItem(ItemInfo itemInfo) => RemoveItemCondition(itemInfo);

        public ItemInfo AddItem(Item item, int amount = 1) => AddItem(new ItemInfo(item, amount));
        public ItemInfo AddItem(ItemAmount itemAmount) => AddItem(new ItemInfo(itemAmount));
        public ItemInfo AddItem(ItemDefinition itemDefinition, int amount) => AddItem(new ItemInfo(InventorySystemManager.CreateItem(itemDefinition), amount));

        public virtual ItemInfo AddItem(ItemInfo itemInfo, ItemStack stackTarget = null)
        {
            if (itemInfo.Item == null || itemInfo.Amount <= 0) return new ItemInfo(itemInfo.ItemAmount.Item, 0, this);
            if (stackTarget != null && !ContainsItemStack(stackTarget)) stackTarget = null;
            var allowed = CanAddItem(new ItemInfo(itemInfo.ItemAmount, this, stackTarget));
            if (!allowed.HasValue || allowed.Value.Amount <= 0) return new ItemInfo(itemInfo.Item, 0, this);
            var target = allowed.Value.ItemStack;
            if (target != null && !ContainsItemStack(target)) target = stackTarget;
            return AddInternal(itemInfo, new ItemInfo(allowed.Value.ItemAmount, this, target), target);
        }

        protected virtual ItemInfo AddInternal(ItemInfo originalItemInfo, ItemInfo itemInfo, ItemStack stackTarget, bool notifyAdd = true)
        {
            var item = itemInfo.Item;
            var stack = stackTarget;
            if (stack != null && stack.Item != null && stack.Amount > 0 && !Matches(stack.Item, item)) stack = null;
            if (stack == null) {
                foreach (var s in m_ItemStacks) {
                    if (s.Amount > 0 && Matches(s.Item, item)) { stack = s; break; }
                }
            }
            if (stack == null) {
                stack = CreateItemStack();
                m_ItemStacks.Add(stack);
            }
            var stackItem = stack.Item != null && stack.Amount > 0 ? stack.Item : item;
            stack.Initialize(new ItemAmount(stackItem, (stack.Item != null ? stack.Amount : 0) + itemInfo.Amount), this);
            stackItem.AddItemCollection(this);
            if (notifyAdd) NotifyAdd(originalItemInfo, stack);
            return new ItemInfo(new ItemAmount(stackItem, itemInfo.Amount), this, stack);
        }

        protected virtual ItemStack CreateItemStack() => new ItemStack();

        protected void NotifyAdd(ItemInfo originalItemInfo, ItemStack stack)
        {
            OnItemAdded?.Invoke(originalItemInfo, stack);
            if (m_Inventory != null) EventHandler.ExecuteEvent<ItemInfo, ItemStack>(m_Inventory, c_OnAddEvent, originalItemInfo, stack);
            UpdateCollection();
        }

        protected void NotifyRemove(ItemInfo removedItemInfo)
        {
            OnItemRemoved?.Invoke(removedItemInfo);
            if (m_Inventory != null) EventHandler.ExecuteEvent<ItemInfo>(m_Inventory, c_OnRemoveEvent, removedItemInfo);
            UpdateCollection();
        }

        public virtual void UpdateCollection()
        {
            OnItemCollectionUpdate?.Invoke();
            EventHandler.ExecuteEvent(this, c_OnUpdateEvent);
            if (m_Inventory == null) return;
            EventHandler.ExecuteEvent(m_Inventory, c_OnInventoryUpdateEvent);
            (m_Inventory as Inventory)?.NotifyInventoryUpdated();
        }

        public ItemInfo RemoveItem(Item item, int amount = 1) => RemoveItem(new ItemInfo(item, amount));
        public ItemInfo RemoveItem(ItemAmount itemAmount) => RemoveItem(new ItemInfo(itemAmount));
        public ItemInfo RemoveItem(ItemDefinition itemDefinition, int amount = 1)
        {
            var info = GetItemInfo(itemDefinition);
            return info.HasValue ? RemoveItem(new ItemInfo(info.Value.Item, amount)) : new ItemInfo((Item)null, 0, this);
        }

        public virtual ItemInfo RemoveItem(ItemInfo itemInfo)
        {
            if (itemInfo.Item == null || itemInfo.Amount <= 0) return new ItemInfo(itemInfo.Item, 0, this);
            var allowed = CanRemoveItem(itemInfo);
            if (!allowed.HasValue || allowed.Value.Amount <= 0) return new ItemInfo(itemInfo.Item, 0, this);
            var stack = allowed.Value.ItemStack ?? itemInfo.ItemStack;
            if (stack != null && !ContainsItemStack(stack)) stack = null;
            return RemoveInternal(new ItemInfo(allowed.Value.ItemAmount, this, stack));
        }

        protected virtual ItemInfo RemoveInternal(ItemInfo itemInfo, bool notifyRemove = true)
        {
            var item = itemInfo.Item;
            var left = itemInfo.Amount;
            Item removedItem = item;
            ItemStack lastStack = null;
            var candidates = new List<ItemStack>();
            if (itemInfo.ItemStack != null && Matches(itemInfo.ItemStack.Item, item)) candidates.Add(itemInfo.ItemStack);
            foreach (var s in m_ItemStacks) if (!candidates.Contains(s) && s.Amount > 0 && Matches(s.Item, item)) candidates.Add(s);
            var removed = 0;
            foreach (var s in candidates) {
                if (left <= 0) break;
                var take = Math.Min(left, s.Amount);
                if (take <= 0) continue;
                removedItem = s.Item;
                s.SetAmount(s.Amount - take);
                left -= take;
                removed += take;
                lastStack = s;
                if (s.Amount <= 0) OnStackEmptied(s);
                if (notifyRemove) NotifyRemove(new ItemInfo(new ItemAmount(removedItem, take), this, s));
            }
            if (removedItem != null && GetItemAmount(removedItem) <= 0) removedItem.RemoveItemCollection(this);
            return new ItemInfo(new ItemAmount(removedItem, removed), this, lastStack);
        }

        protected virtual void OnStackEmptied(ItemStack stack) => m_ItemStacks.Remove(stack);

        public virtual void RemoveAll(bool removeItemStacks = false, bool disableNotification = false)
        {
            var stacks = m_ItemStacks.ToArray();
            foreach (var s in stacks) {
                if (s.Item == null || s.Amount <= 0) continue;
                RemoveInternal(new ItemInfo(s.ItemAmount, this, s), !disableNotification);
            }
        }

        public virtual ItemInfo GiveItem(ItemInfo itemInfo, ItemCollection receiver, Action<ItemInfo> onRejected = null)
        {
            if (receiver == null) return new ItemInfo(itemInfo.Item, 0);
            var removed = RemoveItem(itemInfo);
            if (removed.Amount <= 0) return new ItemInfo(itemInfo.Item, 0, receiver);
            var added = receiver.AddItem(new ItemInfo(removed.ItemAmount));
            var rejected = removed.Amount - added.Amount;
            if (rejected > 0) {
                var rejectedInfo = new ItemInfo(removed.Item, rejected, this);
                if (onRejected != null) onRejected(rejectedInfo);
                else AddItem(rejectedInfo, removed.ItemStack);
            }
            return added;
        }

        public void GiveAllItems(ItemCollection receiver, Action<ItemInfo> onRejected = null)
        {
            foreach (var s in m_ItemStacks.ToArray()) {
                if (s.Item == null || s.Amount <= 0) continue;
                GiveItem(new ItemInfo(s.ItemAmount, this, s), receiver, onRejected);
            }
        }

        public virtual int GetItemAmount(Item item, bool similarItem = false)
        {
            var total = 0;
            foreach (var s in m_ItemStacks)
                if (s.Amount > 0 && (Matches(s.Item, item) || similarItem && s.Item != null && s.Item.SimilarTo(item))) total += s.Amount;
            return total;
        }

        public virtual int GetItemAmount(ItemDefinition itemDefinition, bool checkInherently = false, bool countStacks = false)
        {
            if (itemDefinition is null) return 0;
            var total = 0;
            foreach (var s in m_ItemStacks) {
                if (s.Item == null || s.Amount <= 0) continue;
                var d = s.Item.ItemDefinition;
                if (d == itemDefinition || (checkInherently && itemDefinition.InherentlyContains(d))) total += countStacks ? 1 : s.Amount;
            }
            return total;
        }

        public virtual int GetItemAmount(ItemCategory itemCategory, bool checkInherently = true, bool countStacks = false)
        {
            if (itemCategory is null) return 0;
            var total = 0;
            foreach (var s in m_ItemStacks) {
                if (s.Item == null || s.Amount <= 0) continue;
                if (s.Item.Category == itemCategory || (checkInherently && itemCategory.InherentlyContains(s.Item.Category))) total += countStacks ? 1 : s.Amount;
            }
            return total;
        }

        public ListSlice<ItemInfo> GetAllItemInfos(ref ItemInfo[] itemInfos)
        {
            var stacks = GetAllItemStacks();
            if (itemInfos == null || itemInfos.Length < stacks.Count) itemInfos = new ItemInfo[stacks.Count];
            for (int i = 0; i < stacks.Count; i++) itemInfos[i] = stacks[i].ItemInfo;
            return new ListSlice<ItemInfo>(itemInfos, 0, stacks.Count);
        }

        public bool HasItem(Item item, bool similarItem = false) => GetItemAmount(item, similarItem) > 0;
        public bool HasItem(ItemAmount itemAmount) => itemAmount.Item != null && GetItemAmount(itemAmount.Item) >= itemAmount.Amount;
        public bool HasItem(ItemInfo itemInfo) => HasItem(itemInfo.ItemAmount);
        public bool HasItem(ItemDefinitionAmount amount, bool checkInherently = false) => GetItemAmount(amount.ItemDefinition, checkInherently) >= amount.Amount;
        public bool HasItem(ItemDefinition itemDefinition, bool checkInherently = false) => GetItemAmount(itemDefinition, checkInherently) > 0;

        public virtual ItemInfo? GetItemInfo(Item item)
        {
            foreach (var s in m_ItemStacks) if (s.Amount > 0 && Matches(s.Item, item)) return new ItemInfo(new ItemAmount(s.Item, GetItemAmount(item)), this, s);
            return null;
        }

        public virtual ItemInfo? GetItemInfo(ItemDefinition itemDefinition, bool checkInherently = false)
        {
            if (itemDefinition is null) return null;
            foreach (var s in m_ItemStacks) {
                if (s.Item == null || s.Amount <= 0) continue;
                var d = s.Item.ItemDefinition;
                if (d == itemDefinition || (checkInherently && itemDefinition.InherentlyContains(d))) return new ItemInfo(s.ItemAmount, this, s);
            }
            return null;
        }

        public virtual ItemInfo? GetItemInfo(ItemCategory itemCategory, bool checkInherently = true)
        {
            if (itemCategory is null) return null;
            foreach (var s in m_ItemStacks) {
                if (s.Item == null || s.Amount <= 0) continue;
                if (s.Item.Category == itemCategory || (checkInherently && itemCategory.InherentlyContains(s.Item.Category))) return new ItemInfo(s.ItemAmount, this, s);
            }
            return null;
        }

        public override string ToString() => $"ItemCollection({m_Name})";
    }
}
