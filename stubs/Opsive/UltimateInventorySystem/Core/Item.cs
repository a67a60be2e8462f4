// Stand-in for Opsive.UltimateInventorySystem.Core.Item (Opsive UIS): an item of a definition; mutable items carry their own ID and attributes.
using System;
using System.Collections.Generic;
using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace Opsive.UltimateInventorySystem.Core
{
    [Serializable]
    public class Item : IItemIdentifier
    {
        protected uint m_ID;
        protected uint m_ItemDefinitionID;
        [NonSerialized] protected ItemDefinition m_ItemDefinition;
        protected AttributeCollection m_ItemAttributes = new AttributeCollection();
        [NonSerialized] protected List<ItemCollection> m_ItemCollections;

        public Item(ItemDefinition itemDefinition, IReadOnlyList<AttributeBase> attributes = null, uint id = 0)
        {
            m_ItemDefinition = itemDefinition;
            m_ItemDefinitionID = itemDefinition is null ? 0 : itemDefinition.ID;
            m_ID = id != 0 ? id : RandomID.Generate();
            if (attributes != null)
                foreach (var a in attributes) if (a != null) m_ItemAttributes.SetAttribute(a.Duplicate());
        }

        public uint ID { get => m_ID; internal set => m_ID = value; }
        public uint ItemDefinitionID => m_ItemDefinitionID;
        public string name => ItemDefinition != null ? m_ItemDefinition.name : null;
        public ItemDefinition ItemDefinition => m_ItemDefinition ??= InventorySystemManager.GetItemDefinition(m_ItemDefinitionID);
        public ItemCategory Category => ItemDefinition != null ? m_ItemDefinition.Category : null;
        public bool IsMutable => ItemDefinition != null && m_ItemDefinition.IsMutable;
        public bool IsUnique => IsMutable;
        public bool IsInitialized => ItemDefinition != null;
        public AttributeCollection Attributes => m_ItemAttributes;
        public IReadOnlyList<ItemCollection> ItemCollections => m_ItemCollections ??= new List<ItemCollection>();

        public IReadOnlyList<ItemCategory> ItemCategories => Category != null ? new[] { Category } : Array.Empty<ItemCategory>();
        public ItemCollection ItemCollection => m_ItemCollections != null && m_ItemCollections.Count > 0 ? m_ItemCollections[m_ItemCollections.Count - 1] : null;

        IItemDefinition IItemIdentifier.GetItemDefinition() => ItemDefinition;

        internal void AddItemCollection(ItemCollection collection)
        {
            m_ItemCollections ??= new List<ItemCollection>();
            if (!m_ItemCollections.Contains(collection)) m_ItemCollections.Add(collection);
        }

        internal void RemoveItemCollection(ItemCollection collection) => m_ItemCollections?.Remove(collection);

        public AttributeBase GetAttribute(string name)
        {
            return m_ItemAttributes.GetAttribute(name) ?? ItemDefinition?.GetDefaultItemAttribute(name);
        }

        public T GetAttribute<T>(string name) where T : AttributeBase => GetAttribute(name) as T;
        public T GetAttribute<T>(string name, bool includeItemDefinitionAttributes, bool includeItemCategoryAttributes = true) where T : AttributeBase
            => (GetAttribute(name) ?? (includeItemDefinitionAttributes ? ItemDefinition?.GetAttribute(name, includeItemCategoryAttributes) : null)) as T;
        public AttributeCollection GetItemAttributeCollection() => m_ItemAttributes;

        public bool HasAttribute(string name) => GetAttribute(name) != null;

        public int GetAttributeCount() => m_ItemAttributes.Count;
        public AttributeBase GetAttributeAt(int index) => m_ItemAttributes[index];

        public bool TryGetAttributeValue<T>(string name, out T value, bool includeItemDefinitionAttributes = true, bool includeItemCategoryAttributes = true)
        {
            var attribute = GetAttribute(name);
            if (attribute == null && includeItemDefinitionAttributes && ItemDefinition != null)
                attribute = m_ItemDefinition.GetAttribute(name, includeItemCategoryAttributes);
            return AttributeCollection.TryGetValue(attribute, out value);
        }

        public T GetAttributeValue<T>(string name) => TryGetAttributeValue<T>(name, out var value) ? value : default;

        public void SetAttribute(AttributeBase attribute)
        {
            m_ItemAttributes.SetAttribute(attribute);
        }

        public bool SimilarTo(Item other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other) || m_ID == other.m_ID) return true;
            if (ItemDefinition != other.ItemDefinition) return false;
            return ValueEquivalentTo(other);
        }

        public bool ValueEquivalentTo(Item other)
        {
            if (other == null || ItemDefinition != other.ItemDefinition) return false;
            if (m_ItemAttributes.Count != other.m_ItemAttributes.Count) return false;
            foreach (var a in m_ItemAttributes) {
                var b = other.m_ItemAttributes.GetAttribute(a.Name);
                if (b == null || !Equals(a.GetValueAsObject(), b.GetValueAsObject())) return false;
            }
            return true;
        }

        public bool StackableEquivalentTo(Item other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other) || m_ID == other.m_ID) return true;
            if (IsUnique || other.IsUnique) return false;
            return ItemDefinition == other.ItemDefinition;
        }

        public static bool AreStackableEquivalent(Item a, Item b)
        {
            if (a == null || b == null) return a == b;
            return a.StackableEquivalentTo(b);
        }

        public override string ToString() => $"{name} ({m_ID})";
    }
}
