// Stand-in for Opsive.UltimateInventorySystem.Core.Registers (Opsive UIS): InventoryObjectRegister<T>, ItemRegister and InventoryIdentifierRegister share this file; lookups by ID and name.
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace Opsive.UltimateInventorySystem.Core.Registers
{
    /// <summary>
    /// Three registers keyed by ID. Registering under a taken ID or name replaces the earlier
    /// entry, and a name entry is removed only if it still maps to the same object. ItemRegister
    /// also groups items by definition ID, using 0 when an item has no definition. Its TryGetValue
    /// falls back to the default item of an immutable definition with that ID.
    /// </summary>
    public class InventoryObjectRegister<T> where T : UnityEngine.Object, IObjectWithID
    {
        protected readonly Dictionary<uint, T> m_ByID = new Dictionary<uint, T>();
        protected readonly Dictionary<string, T> m_ByName = new Dictionary<string, T>();

        public int Count => m_ByID.Count;

        public virtual bool Register(T obj)
        {
            if (obj is null) return false;
            m_ByID[obj.ID] = obj;
            if (obj.name != null) m_ByName[obj.name] = obj;
            return true;
        }

        public void Unregister(T obj)
        {
            if (obj is null) return;
            m_ByID.Remove(obj.ID);
            if (obj.name != null && m_ByName.TryGetValue(obj.name, out var o) && o == obj) m_ByName.Remove(obj.name);
        }

        public bool TryGetValue(uint id, out T obj) => m_ByID.TryGetValue(id, out obj);
        public bool TryGetValue(string name, out T obj)
        {
            obj = null;
            return name != null && m_ByName.TryGetValue(name, out obj);
        }

        public T Get(uint id) => m_ByID.TryGetValue(id, out var obj) ? obj : null;
        public T Get(string name) => TryGetValue(name, out var obj) ? obj : null;
        public bool IsRegistered(T obj) => obj is not null && m_ByID.TryGetValue(obj.ID, out var o) && o == obj;
        public IEnumerable<T> GetAll() => m_ByID.Values;

        public void Clear()
        {
            m_ByID.Clear();
            m_ByName.Clear();
        }
    }

    public class ItemRegister
    {
        private readonly Dictionary<uint, Item> m_ByID = new Dictionary<uint, Item>();

        public Dictionary<uint, List<Item>> ItemsOrganizedByItemDefinitionID { get; } = new Dictionary<uint, List<Item>>();

        public bool Register(Item item)
        {
            if (item == null) return false;
            m_ByID[item.ID] = item;
            var definitionID = item.ItemDefinition != null ? item.ItemDefinition.ID : 0;
            if (!ItemsOrganizedByItemDefinitionID.TryGetValue(definitionID, out var list)) ItemsOrganizedByItemDefinitionID[definitionID] = list = new List<Item>();
            if (!list.Contains(item)) list.Add(item);
            return true;
        }

        public void Unregister(Item item)
        {
            if (item == null) return;
            m_ByID.Remove(item.ID);
            if (item.ItemDefinition != null && ItemsOrganizedByItemDefinitionID.TryGetValue(item.ItemDefinition.ID, out var list)) list.Remove(item);
        }

        public bool TryGetValue(uint id, out Item item)
        {
            if (m_ByID.TryGetValue(id, out item)) return true;
            var definition = InventorySystemManager.GetItemDefinition(id);
            item = definition != null && !definition.IsMutable ? definition.DefaultItem : null;
            return item != null;
        }

        public Item Get(uint id) => TryGetValue(id, out var item) ? item : null;
        public IEnumerable<Item> GetAll() => m_ByID.Values;

        public void Clear()
        {
            m_ByID.Clear();
            ItemsOrganizedByItemDefinitionID.Clear();
        }
    }

    public class InventoryIdentifierRegister
    {
        private readonly Dictionary<uint, InventoryIdentifier> m_ByID = new Dictionary<uint, InventoryIdentifier>();

        public void Register(InventoryIdentifier identifier)
        {
            if (identifier != null) m_ByID[identifier.ID] = identifier;
        }

        public void Unregister(InventoryIdentifier identifier)
        {
            if (identifier is not null && m_ByID.TryGetValue(identifier.ID, out var i) && i == identifier) m_ByID.Remove(identifier.ID);
        }

        public bool TryGetValue(uint id, out InventoryIdentifier identifier)
        {
            if (m_ByID.TryGetValue(id, out identifier) && identifier != null) return true;
            identifier = null;
            return false;
        }

        public IEnumerable<InventoryIdentifier> GetAll() => m_ByID.Values;
        public void Clear() => m_ByID.Clear();
    }
}
