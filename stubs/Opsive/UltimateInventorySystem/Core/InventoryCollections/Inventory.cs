// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory (Opsive UIS): a component holding item collections and restrictions.
using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.ItemActions;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    public class Inventory : MonoBehaviour, IInventory
    {
        [SerializeField] protected List<ItemCollection> m_ItemCollections = new List<ItemCollection> { new ItemCollection { Name = "Default", Purpose = ItemCollectionPurpose.Main } };
        [SerializeField] protected int m_MaxItemAmount = 99;
        protected List<IItemRestriction> m_ItemRestrictions = new List<IItemRestriction>();
        [System.NonSerialized] protected ItemUser m_ItemUser;
        [System.NonSerialized] protected bool m_Initialized;

        public IReadOnlyList<ItemCollection> ItemCollectionsReadOnly => m_ItemCollections;
        public IReadOnlyList<IItemRestriction> ItemRestrictions => m_ItemRestrictions;
        public bool IsInitialized => m_Initialized;
        public int MaxItemAmount { get => m_MaxItemAmount; set => m_MaxItemAmount = value; }

        public event Action OnInventoryUpdated;

        internal void NotifyInventoryUpdated() => OnInventoryUpdated?.Invoke();

        public CurrencyOwner GetCurrencyOwner() => GetComponent<CurrencyOwner>();

        public ItemUser ItemUser {
            get {
                if (m_ItemUser == null) m_ItemUser = GetComponent<ItemUser>();
                return m_ItemUser;
            }
            set => m_ItemUser = value;
        }

        public ItemCollection MainItemCollection {
            get {
                foreach (var c in m_ItemCollections) if (c != null && c.Purpose == ItemCollectionPurpose.Main) return c;
                return m_ItemCollections.Count > 0 ? m_ItemCollections[0] : null;
            }
        }

        public virtual void Awake() => Initialize(false);

        protected virtual void OnDestroy() { }

        public virtual void Initialize(bool force)
        {
            if (m_Initialized && !force) return;
            Deserialize();
            foreach (var c in m_ItemCollections) c?.Initialize(this, force);
            foreach (var r in m_ItemRestrictions) r?.Initialize(this, force);
            m_Initialized = true;
        }

        public virtual void Serialize() { }
        public virtual void Deserialize() { m_ItemCollections ??= new List<ItemCollection>(); }

        public void AddRestriction(IItemRestriction restriction)
        {
            if (restriction == null || m_ItemRestrictions.Contains(restriction)) return;
            m_ItemRestrictions.Add(restriction);
            restriction.Initialize(this, false);
        }

        public void RemoveRestriction(IItemRestriction restriction) => m_ItemRestrictions.Remove(restriction);

        public virtual ItemInfo? CanAddItem(ItemInfo itemInfo, ItemCollection receivingCollection)
        {
            ItemInfo? result = itemInfo;
            foreach (var r in m_ItemRestrictions) {
                result = r.CanAddItem(result.Value, receivingCollection);
                if (!result.HasValue) return null;
            }
            return result;
        }

        public virtual ItemInfo? CanRemoveItem(ItemInfo itemInfo)
        {
            ItemInfo? result = itemInfo;
            foreach (var r in m_ItemRestrictions) {
                result = r.CanRemoveItem(result.Value);
                if (!result.HasValue) return null;
            }
            // No more than the named collection of this inventory holds can be removed from it.
            var collection = itemInfo.ItemCollection;
            if (collection != null && itemInfo.Item != null && m_ItemCollections.Contains(collection)) {
                var held = itemInfo.ItemStack != null && collection.ContainsItemStack(itemInfo.ItemStack) ? itemInfo.ItemStack.Amount : collection.GetItemAmount(itemInfo.Item);
                if (held <= 0) return null;
                if (held < result.Value.Amount) result = new ItemInfo(result.Value, held);
            }
            return result;
        }

        public int GetItemCollectionCount() => m_ItemCollections.Count;
        public ItemCollection GetItemCollection(int index) => index >= 0 && index < m_ItemCollections.Count ? m_ItemCollections[index] : null;

        public ItemCollection GetItemCollection(string name)
        {
            foreach (var c in m_ItemCollections) if (c != null && c.Name == name) return c;
            return null;
        }

        public ItemCollection GetItemCollection(ItemCollectionPurpose purpose)
        {
            foreach (var c in m_ItemCollections) if (c != null && c.Purpose == purpose) return c;
            return null;
        }

        public ItemCollection GetItemCollection(ItemCollectionID id)
        {
            if (id == ItemCollectionID.None) return MainItemCollection;
            foreach (var c in m_ItemCollections) if (id.Compare(c)) return c;
            return null;
        }

        public T GetItemCollection<T>(string name) where T : ItemCollection => GetItemCollection(name) as T;

        public void AddItemCollection(ItemCollection itemCollection)
        {
            if (itemCollection == null || m_ItemCollections.Contains(itemCollection)) return;
            m_ItemCollections.Add(itemCollection);
            itemCollection.Initialize(this, false);
        }

        public void RemoveItemCollection(ItemCollection itemCollection) => m_ItemCollections.Remove(itemCollection);

        public ItemInfo AddItem(Item item, int amount = 1) => AddItem(new ItemInfo(item, amount));
        public ItemInfo AddItem(ItemDefinition itemDefinition, int amount) => AddItem(new ItemInfo(InventorySystemManager.CreateItem(itemDefinition), amount));

        public virtual ItemInfo AddItem(ItemInfo itemInfo, ItemStack stackTarget = null)
        {
            var collection = stackTarget?.ItemCollection ?? MainItemCollection;
            return collection != null ? collection.AddItem(itemInfo, stackTarget) : new ItemInfo(itemInfo.Item, 0);
        }

        public ItemInfo RemoveItem(Item item, int amount = 1) => RemoveItem(new ItemInfo(item, amount));

        public virtual ItemInfo RemoveItem(ItemInfo itemInfo)
        {
            var collection = itemInfo.ItemCollection != null && m_ItemCollections.Contains(itemInfo.ItemCollection) ? itemInfo.ItemCollection : MainItemCollection;
            return collection != null ? collection.RemoveItem(itemInfo) : new ItemInfo(itemInfo.Item, 0);
        }

        public int GetItemAmount(Item item, bool similarItem = false)
        {
            var total = 0;
            foreach (var c in m_ItemCollections) if (c != null) total += c.GetItemAmount(item, similarItem);
            return total;
        }

        public int GetItemCount(ItemDefinition itemDefinition, bool checkInherently = false) => GetItemAmount(itemDefinition, checkInherently);

        public int GetItemAmount(ItemDefinition itemDefinition, bool checkInherently = false, bool countStacks = false)
        {
            var total = 0;
            foreach (var c in m_ItemCollections) if (c != null) total += c.GetItemAmount(itemDefinition, checkInherently, countStacks);
            return total;
        }

        public int GetItemAmount(ItemCategory itemCategory, bool checkInherently = true, bool countStacks = false)
        {
            var total = 0;
            foreach (var c in m_ItemCollections) if (c != null) total += c.GetItemAmount(itemCategory, checkInherently, countStacks);
            return total;
        }

        public bool HasItem(ItemInfo itemInfo) => itemInfo.Item != null && GetItemAmount(itemInfo.Item) >= itemInfo.Amount;
        public bool HasItem(ItemAmount itemAmount) => HasItem(new ItemInfo(itemAmount));
        public bool HasItem(Item item, bool similarItem = false) => GetItemAmount(item, similarItem) > 0;
        public bool HasItem(ItemDefinitionAmount amount, bool checkInherently = false) => GetItemAmount(amount.ItemDefinition, checkInherently) >= amount.Amount;

        public ItemInfo? GetItemInfo(Item item)
        {
            foreach (var c in m_ItemCollections) {
                var info = c?.GetItemInfo(item);
                if (info.HasValue) return info;
            }
            return null;
        }

        public ItemInfo? GetItemInfo(ItemDefinition itemDefinition, bool checkInherently = false)
        {
            foreach (var c in m_ItemCollections) {
                var info = c?.GetItemInfo(itemDefinition, checkInherently);
                if (info.HasValue) return info;
            }
            return null;
        }

        public IReadOnlyList<ItemInfo> AllItemInfos {
            get {
                var list = new List<ItemInfo>();
                foreach (var c in m_ItemCollections) {
                    if (c == null) continue;
                    foreach (var s in c.GetAllItemStacks()) if (s.Item != null && s.Amount > 0) list.Add(s.ItemInfo);
                }
                return list;
            }
        }
    }
}
