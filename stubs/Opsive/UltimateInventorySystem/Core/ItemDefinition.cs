// Stand-in for Opsive.UltimateInventorySystem.Core.ItemDefinition (Opsive UIS): an item type with category, parent, attributes and default item.
using System.Collections.Generic;
using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core
{
    /// <summary>
    /// Links item types into a parent tree. SetParent keeps each parent's child list in step.
    /// GetAllChildren collects children breadth-first and reuses the given array when it is large
    /// enough. Attribute lookups walk up the parents before asking the category. DefaultItem is
    /// built on first read from the definition's own ID and registered with the item register.
    /// </summary>
    public class ItemDefinition : ScriptableObject, IItemDefinition, IObjectWithID
    {
        [SerializeField] protected uint m_ID;
        [SerializeField] protected ItemCategory m_Category;
        [SerializeField] protected ItemDefinition m_Parent;
        protected AttributeCollection m_Attributes = new AttributeCollection();
        protected AttributeCollection m_DefaultItemAttributes = new AttributeCollection();
        protected List<ItemDefinition> m_Children = new List<ItemDefinition>();
        [System.NonSerialized] protected Item m_DefaultItem;

        public uint ID { get => m_ID; internal set => m_ID = value; }
        public ItemCategory Category { get => m_Category; set => m_Category = value; }
        public ItemDefinition Parent => m_Parent;
        public IReadOnlyList<ItemDefinition> Children => m_Children;
        public ItemCategory GetItemCategory() => m_Category;
        public AttributeCollection Attributes => m_Attributes;
        public AttributeCollection DefaultItemAttributes => m_DefaultItemAttributes;
        public bool IsMutable => m_Category != null && m_Category.IsMutable;

        public Item DefaultItem {
            get {
                if (m_DefaultItem == null) {
                    m_DefaultItem = new Item(this, null, m_ID);
                    InventorySystemManager.ItemRegister.Register(m_DefaultItem);
                }
                return m_DefaultItem;
            }
        }

        public static ItemDefinition Create(string name, ItemCategory category, uint id = 0, ItemDefinition parent = null)
        {
            var definition = CreateInstance<ItemDefinition>();
            definition.name = name;
            definition.m_ID = id != 0 ? id : RandomID.Generate();
            definition.m_Category = category;
            definition.SetParent(parent);
            return definition;
        }

        public void SetParent(ItemDefinition parent)
        {
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null && !parent.m_Children.Contains(this)) parent.m_Children.Add(this);
        }

        public bool InherentlyContains(ItemDefinition other)
        {
            for (var d = other; d != null; d = d.m_Parent) if (d == this) return true;
            return false;
        }

        public bool InherentlyContains(Item item) => item != null && InherentlyContains(item.ItemDefinition);

        public int GetAllChildren(ref ItemDefinition[] children, bool includeThis)
        {
            var list = new List<ItemDefinition>();
            if (includeThis) list.Add(this);
            var pending = new Queue<ItemDefinition>(m_Children);
            while (pending.Count > 0) {
                var d = pending.Dequeue();
                list.Add(d);
                foreach (var c in d.m_Children) pending.Enqueue(c);
            }
            if (children == null || children.Length < list.Count) children = new ItemDefinition[list.Count];
            list.CopyTo(children);
            return list.Count;
        }

        public ItemDefinition GetRoot()
        {
            var d = this;
            while (d.m_Parent != null) d = d.m_Parent;
            return d;
        }

        public AttributeBase GetAttribute(string name, bool includeCategoryAttributes = true)
        {
            for (var d = this; d != null; d = d.m_Parent) {
                var a = d.m_Attributes.GetAttribute(name);
                if (a != null) return a;
            }
            if (m_Category == null) return null;
            return m_Category.GetDefinitionAttribute(name) ?? (includeCategoryAttributes ? m_Category.GetCategoryAttribute(name) : null);
        }

        public T GetAttribute<T>(string name, bool includeCategoryAttributes = true) where T : AttributeBase => GetAttribute(name, includeCategoryAttributes) as T;

        internal AttributeBase GetDefaultItemAttribute(string name)
        {
            for (var d = this; d != null; d = d.m_Parent) {
                var a = d.m_DefaultItemAttributes.GetAttribute(name);
                if (a != null) return a;
            }
            return m_Category?.GetItemAttribute(name);
        }

        public bool TryGetAttributeValue<T>(string name, out T value, bool includeCategoryAttributes = true)
            => AttributeCollection.TryGetValue(GetAttribute(name, includeCategoryAttributes), out value);

        public T GetAttributeValue<T>(string name) => TryGetAttributeValue<T>(name, out var value) ? value : default;

        public bool HasAttribute(string name) => GetAttribute(name) != null;

        public void SetAttribute(AttributeBase attribute) => m_Attributes.SetAttribute(attribute);
        public void SetDefaultItemAttribute(AttributeBase attribute) => m_DefaultItemAttributes.SetAttribute(attribute);

        public override string ToString() => name;
    }
}
