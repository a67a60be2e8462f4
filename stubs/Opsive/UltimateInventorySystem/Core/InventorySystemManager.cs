// Stand-in for Opsive.UltimateInventorySystem.Core.InventorySystemManager (Opsive UIS): registers and lookups by name/ID, item creation; filled from the database or by code.
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Core.Registers;
using Opsive.UltimateInventorySystem.Crafting;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.Storage;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core
{
    public class InventorySystemManager : MonoBehaviour
    {
        private static InventorySystemManager s_Instance;

        [SerializeField] protected InventorySystemDatabase m_Database;

        public static InventoryObjectRegister<ItemCategory> ItemCategoryRegister { get; } = new InventoryObjectRegister<ItemCategory>();
        public static InventoryObjectRegister<ItemDefinition> ItemDefinitionRegister { get; } = new InventoryObjectRegister<ItemDefinition>();
        public static InventoryObjectRegister<Currency> CurrencyRegister { get; } = new InventoryObjectRegister<Currency>();
        public static InventoryObjectRegister<CraftingRecipe> CraftingRecipeRegister { get; } = new InventoryObjectRegister<CraftingRecipe>();
        public static ItemRegister ItemRegister { get; } = new ItemRegister();
        public static InventoryIdentifierRegister InventoryIdentifierRegister { get; } = new InventoryIdentifierRegister();
        public static ItemFactory Factory { get; } = new ItemFactory();

        public static bool IsNull => s_Instance == null;

        public static InventorySystemManager Instance {
            get {
                if (s_Instance == null) s_Instance = new GameObject("InventorySystemManager").AddComponent<InventorySystemManager>();
                return s_Instance;
            }
        }

        public InventorySystemDatabase Database {
            get {
                if (m_Database == null) m_Database = ScriptableObject.CreateInstance<InventorySystemDatabase>();
                return m_Database;
            }
            set { m_Database = value; Initialize(); }
        }

        protected virtual void Awake()
        {
            if (s_Instance == null) s_Instance = this;
            if (s_Instance == this) Initialize();
        }

        protected virtual void OnDestroy()
        {
            if (s_Instance == this) s_Instance = null;
        }

        public void Initialize()
        {
            if (m_Database == null) return;
            foreach (var c in m_Database.ItemCategories) ItemCategoryRegister.Register(c);
            foreach (var d in m_Database.ItemDefinitions) ItemDefinitionRegister.Register(d);
            foreach (var c in m_Database.Currencies) CurrencyRegister.Register(c);
            foreach (var r in m_Database.CraftingRecipes) CraftingRecipeRegister.Register(r);
        }

        public static void RegisterItemCategory(ItemCategory category)
        {
            if (!ItemCategoryRegister.Register(category)) return;
            var db = Instance.Database;
            if (!db.ItemCategories.Contains(category)) db.ItemCategories = db.ItemCategories.Append(category).ToArray();
        }

        public static void RegisterItemDefinition(ItemDefinition definition)
        {
            if (!ItemDefinitionRegister.Register(definition)) return;
            var db = Instance.Database;
            if (!db.ItemDefinitions.Contains(definition)) db.ItemDefinitions = db.ItemDefinitions.Append(definition).ToArray();
        }

        public static void RegisterCurrency(Currency currency)
        {
            if (!CurrencyRegister.Register(currency)) return;
            var db = Instance.Database;
            if (!db.Currencies.Contains(currency)) db.Currencies = db.Currencies.Append(currency).ToArray();
        }

        public static void RegisterCraftingRecipe(CraftingRecipe recipe)
        {
            if (!CraftingRecipeRegister.Register(recipe)) return;
            var db = Instance.Database;
            if (!db.CraftingRecipes.Contains(recipe)) db.CraftingRecipes = db.CraftingRecipes.Append(recipe).ToArray();
        }

        public static void Clear()
        {
            ItemCategoryRegister.Clear();
            ItemDefinitionRegister.Clear();
            CurrencyRegister.Clear();
            CraftingRecipeRegister.Clear();
            ItemRegister.Clear();
            InventoryIdentifierRegister.Clear();
            if (s_Instance != null) s_Instance.m_Database = null;
        }

        public static ItemDefinition GetItemDefinition(string name) => ItemDefinitionRegister.Get(name);
        public static ItemDefinition GetItemDefinition(uint id) => ItemDefinitionRegister.Get(id);
        public static ItemCategory GetItemCategory(string name) => ItemCategoryRegister.Get(name);
        public static ItemCategory GetItemCategory(uint id) => ItemCategoryRegister.Get(id);
        public static Currency GetCurrency(string name) => CurrencyRegister.Get(name);
        public static Currency GetCurrency(uint id) => CurrencyRegister.Get(id);
        public static CraftingRecipe GetCraftingRecipe(string name) => CraftingRecipeRegister.Get(name);
        public static CraftingRecipe GetCraftingRecipe(uint id) => CraftingRecipeRegister.Get(id);
        public static Item GetItem(uint id) => ItemRegister.Get(id);

        public static InventoryIdentifier GetInventoryIdentifier(uint id = 1)
            => InventoryIdentifierRegister.TryGetValue(id, out var identifier) ? identifier : null;

        public static Item CreateItem(ItemDefinition itemDefinition) => Factory.CreateItem(itemDefinition, null);
        public static Item CreateItem(string itemDefinitionName) => CreateItem(GetItemDefinition(itemDefinitionName));
        public static Item CreateItem(Item item) => Factory.CreateItem(item, null);

        public class ItemFactory
        {
            public Item CreateItem(ItemDefinition itemDefinition, IReadOnlyList<AttributeBase> attributeOverrides)
            {
                if (itemDefinition is null) return null;
                if (!itemDefinition.IsMutable) return itemDefinition.DefaultItem;
                var item = new Item(itemDefinition, attributeOverrides);
                ItemRegister.Register(item);
                return item;
            }

            public Item CreateItem(Item item, IReadOnlyList<AttributeBase> attributeOverrides)
            {
                if (item?.ItemDefinition is null) return null;
                if (!item.IsMutable) return item.ItemDefinition.DefaultItem;
                var attributes = new List<AttributeBase>();
                foreach (var a in item.Attributes) attributes.Add(a);
                var copy = new Item(item.ItemDefinition, attributes);
                if (attributeOverrides != null) foreach (var a in attributeOverrides) if (a != null) copy.SetAttribute(a.Duplicate());
                ItemRegister.Register(copy);
                return copy;
            }
        }
    }
}
