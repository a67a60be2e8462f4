using System;
using System.Collections.Generic;
using System.Linq;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The player's wish list: recipes registered with how many of their output are wanted. A potion entry is
    /// keyed by its brewing recipe, a collectible entry by its output item. Entries whose amount changed outside
    /// the wish list page (e.g. by brewing) are marked changed until the page shows them.
    /// </summary>
    public class WishListRegisterManager : Manager
    {
        // Entries are kept as Potion or Collectible; the others name what registered them. Potion is the default a
        // cleared wish-list row takes (its frame sprite is chosen by type).
        public enum WishListType
        {
            Potion,
            Collectible,
            Recipe,
            CraftingRecipe,
            CollectibleCraft,
        }

        [Serializable]
        public class WishListData
        {
            public string RecipeKey;
            public WishListType Type;
            public int Amount;

            public WishListData(string recipeKey, WishListType type, int amount)
            {
                RecipeKey = recipeKey;
                Type = type;
                Amount = amount;
            }
        }

        private const int MAX_AMOUNT = 99;

        private readonly List<WishListData> _wishListDataList = new List<WishListData>();
        private readonly List<string> _changedWishListDataList = new List<string>();

        public event Action<string> OnRegistered;
        public event Action<string> OnUnregistered;
        public event Action OnWishListDataChanged;

        /// <summary>
        /// The entries in the order they were registered.
        /// </summary>
        public IReadOnlyList<WishListData> WishListDataList => _wishListDataList;

        /// <summary>
        /// The keys of the entries marked changed.
        /// </summary>
        public IReadOnlyList<string> ChangedWishListDataList => _changedWishListDataList;

        /// <summary>
        /// Registry types name what registered the entry (a potion recipe page, a crafting catalog); entries are
        /// kept as the kind of output they make.
        /// </summary>
        private static WishListType ToEntryType(WishListType type) => type switch
        {
            WishListType.Recipe => WishListType.Potion,
            WishListType.CraftingRecipe => WishListType.Collectible,
            WishListType.CollectibleCraft => WishListType.Collectible,
            _ => type,
        };

        public bool IsRegistered(string key, WishListType type)
        {
            var entryType = ToEntryType(type);
            return _wishListDataList.Any(data => data.RecipeKey == key && data.Type == entryType);
        }

        public bool Register(string key, WishListType type, int amount = 1)
        {
            if (string.IsNullOrEmpty(key) || _wishListDataList.Any(data => data.RecipeKey == key))
                return false;

            _wishListDataList.Add(new WishListData(key, ToEntryType(type), Mathf.Clamp(amount, 1, MAX_AMOUNT)));
            OnRegistered?.Invoke(key);
            OnWishListDataChanged?.Invoke();
            return true;
        }

        public void Unregister(string key)
        {
            if (_wishListDataList.RemoveAll(data => data.RecipeKey == key) == 0)
                return;

            _changedWishListDataList.Remove(key);
            OnUnregistered?.Invoke(key);
            OnWishListDataChanged?.Invoke();
        }

        /// <summary>
        /// The entry with this key, or whose potion recipe makes the item of this name; null when there is none.
        /// </summary>
        public WishListData GetWishListData(string key)
        {
            return _wishListDataList.FirstOrDefault(data => data.RecipeKey == key)
                   ?? _wishListDataList.FirstOrDefault(data => GetOutputItem(data)?.name == key);
        }

        public void SetWishListDataAmount(string key, int amount)
        {
            var data = _wishListDataList.FirstOrDefault(x => x.RecipeKey == key);
            if (data == null)
                return;

            data.Amount = Mathf.Clamp(amount, 1, MAX_AMOUNT);
            OnWishListDataChanged?.Invoke();
        }

        /// <summary>
        /// Marks the entry as changed, or clears the mark.
        /// </summary>
        public void CheckWishListDataIsChanged(string key, bool isChanged = true)
        {
            var changed = isChanged && _wishListDataList.Any(data => data.RecipeKey == key);
            if (changed == _changedWishListDataList.Contains(key))
                return;

            if (changed)
                _changedWishListDataList.Add(key);
            else
                _changedWishListDataList.Remove(key);
            OnWishListDataChanged?.Invoke();
        }

        /// <summary>
        /// Registers the potion recipes of the items a delivery asks for, each with the amount asked.
        /// </summary>
        public void RegisterDeliveryPotionRecipe(IEnumerable<ISlotItem> offeringItems)
        {
            var recipes = BrewingRecipeDataTableAsset.Table;
            if (offeringItems == null || !recipes)
                return;

            foreach (var offering in offeringItems.OfType<SlotItemAmount>())
            {
                var recipe = recipes.Values.FirstOrDefault(x => x && x.OutputItem == offering.ItemDefinition);
                if (recipe)
                    Register(recipe.ID, WishListType.Potion, offering.Amount);
            }
        }

        public bool IsRequiredIngredient(string itemDefinitionName) =>
            IsAnyWishedIngredients(InventorySystemManager.GetItemDefinition(itemDefinitionName));

        /// <summary>
        /// Whether any entry needs the item, as an ingredient of its recipe or of the recipe of one of those
        /// ingredients.
        /// </summary>
        public bool IsAnyWishedIngredients(ItemDefinition itemDefinition)
        {
            if (!itemDefinition)
                return false;

            foreach (var data in _wishListDataList)
            {
                foreach (var ingredient in GetIngredients(data))
                {
                    if (ingredient == itemDefinition)
                        return true;

                    var craftingRecipe = ingredient ? InventorySystemManager.GetCraftingRecipe(ingredient.name) : null;
                    if (craftingRecipe != null && craftingRecipe.Ingredients.ItemDefinitionAmounts.Any(x => x.ItemDefinition == itemDefinition))
                        return true;
                }
            }

            return false;
        }

        private static ItemDefinition GetOutputItem(WishListData data)
        {
            if (data.Type == WishListType.Potion)
            {
                var recipes = BrewingRecipeDataTableAsset.Table;
                return recipes && recipes.TryGetBrewingRecipe(data.RecipeKey, out var recipe) ? recipe.OutputItem : null;
            }

            return InventorySystemManager.GetItemDefinition(data.RecipeKey);
        }

        private static IEnumerable<ItemDefinition> GetIngredients(WishListData data)
        {
            if (data.Type == WishListType.Potion)
            {
                var recipes = BrewingRecipeDataTableAsset.Table;
                return recipes && recipes.TryGetBrewingRecipe(data.RecipeKey, out var recipe)
                    ? recipe.Ingredients.Where(x => x)
                    : Enumerable.Empty<ItemDefinition>();
            }

            var table = CollectiblesCraftingRecipeDataTableAsset.Table;
            var output = InventorySystemManager.GetItemDefinition(data.RecipeKey);
            return table && output && table.TryGetRecipe(output, out var craftingRecipe)
                ? craftingRecipe.Ingredients.Select(x => x.ItemDefinition)
                : Enumerable.Empty<ItemDefinition>();
        }

        /// <summary>
        /// The entries and changed marks as saved, replacing the current ones.
        /// </summary>
        internal (WishListData[] Entries, string[] Changed) GetSaveData() => (_wishListDataList.ToArray(), _changedWishListDataList.ToArray());

        internal void LoadSaveData(IEnumerable<WishListData> entries, IEnumerable<string> changed)
        {
            _wishListDataList.Clear();
            _changedWishListDataList.Clear();
            if (entries != null)
                _wishListDataList.AddRange(entries.Where(x => x != null && !string.IsNullOrEmpty(x.RecipeKey)));
            if (changed != null)
                _changedWishListDataList.AddRange(changed.Where(key => _wishListDataList.Any(x => x.RecipeKey == key)));
            OnWishListDataChanged?.Invoke();
        }

        [RuntimeInitializeOnLoadMethod]
        private static void CreateSaver()
        {
            new GameObject(nameof(WishListSaver)).AddComponent<WishListSaver>();
        }
    }
}
