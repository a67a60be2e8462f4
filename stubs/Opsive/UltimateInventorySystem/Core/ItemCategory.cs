// Stand-in for Opsive.UltimateInventorySystem.Core.ItemCategory (Opsive UIS): a category with parents, mutability and attributes.
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core
{
    public class ItemCategory : ScriptableObject, IObjectWithID
    {
        [SerializeField] protected uint m_ID;
        [SerializeField] protected bool m_IsMutable;
        [SerializeField] protected bool m_IsAbstract;
        protected List<ItemCategory> m_Parents = new List<ItemCategory>();
        protected AttributeCollection m_CategoryAttributes = new AttributeCollection();
        protected AttributeCollection m_DefinitionAttributes = new AttributeCollection();
        protected AttributeCollection m_ItemAttributes = new AttributeCollection();

        public uint ID { get => m_ID; internal set => m_ID = value; }
        public bool IsMutable { get => m_IsMutable; set => m_IsMutable = value; }
        public bool IsAbstract { get => m_IsAbstract; set => m_IsAbstract = value; }
        public IReadOnlyList<ItemCategory> Parents => m_Parents;
        public int ParentsCount => m_Parents.Count;
        public AttributeCollection CategoryAttributes => m_CategoryAttributes;
        public AttributeCollection DefinitionAttributes => m_DefinitionAttributes;
        public AttributeCollection ItemAttributes => m_ItemAttributes;

        public static ItemCategory Create(string name, uint id = 0, bool isMutable = false, bool isAbstract = false, params ItemCategory[] parents)
        {
            var category = CreateInstance<ItemCategory>();
            category.name = name;
            category.m_ID = id != 0 ? id : RandomID.Generate();
            category.m_IsMutable = isMutable;
            category.m_IsAbstract = isAbstract;
            if (parents != null) category.m_Parents.AddRange(parents);
            return category;
        }

        public void AddParent(ItemCategory parent)
        {
            if (parent != null && parent != this && !m_Parents.Contains(parent)) m_Parents.Add(parent);
        }

        public bool InherentlyContains(ItemCategory other, bool includeThis = true)
        {
            if (other is null) return false;
            if (other == this) return includeThis;
            foreach (var parent in other.m_Parents)
                if (InherentlyContains(parent)) return true;
            return false;
        }

        public bool InherentlyContains(ItemDefinition itemDefinition, bool includeThis = true) => itemDefinition is not null && InherentlyContains(itemDefinition.Category, includeThis);
        public bool InherentlyContains(Item item, bool includeThis = true) => item != null && InherentlyContains(item.ItemDefinition, includeThis);

        public AttributeBase GetCategoryAttribute(string name) => FindAttribute(c => c.m_CategoryAttributes, name);
        public T GetCategoryAttribute<T>(string name) where T : AttributeBase => GetCategoryAttribute(name) as T;

        public bool TryGetCategoryAttributeValue<T>(string name, out T value) => AttributeCollection.TryGetValue(GetCategoryAttribute(name), out value);

        public bool TryGetAttributeValue<T>(string name, out T value) => TryGetCategoryAttributeValue(name, out value);

        public int GetAllChildrenElements(ref ItemDefinition[] elements, bool directOnly = false)
        {
            var list = new List<ItemDefinition>();
            foreach (var d in InventorySystemManager.ItemDefinitionRegister.GetAll())
                if (d.Category != null && (d.Category == this || !directOnly && InherentlyContains(d.Category))) list.Add(d);
            if (elements == null || elements.Length < list.Count) elements = new ItemDefinition[list.Count];
            list.CopyTo(elements);
            return list.Count;
        }

        public bool HasCategoryAttribute(string name) => GetCategoryAttribute(name) != null;

        internal AttributeBase GetDefinitionAttribute(string name) => FindAttribute(c => c.m_DefinitionAttributes, name);
        internal AttributeBase GetItemAttribute(string name) => FindAttribute(c => c.m_ItemAttributes, name);

        private AttributeBase FindAttribute(System.Func<ItemCategory, AttributeCollection> pick, string name)
        {
            var found = pick(this).GetAttribute(name);
            if (found != null) return found;
            foreach (var parent in m_Parents) {
                found = parent.FindAttribute(pick, name);
                if (found != null) return found;
            }
            return null;
        }

        public override string ToString() => name;
    }
}
