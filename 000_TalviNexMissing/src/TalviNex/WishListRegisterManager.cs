using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The player's wish list: recipes (potions by brewing recipe ID, collectibles by output item name) with the
    /// amount wished, plus the keys whose entry changed since the player last looked at it. Saved with the game.
    /// </summary>
    [ManagerDefaultPrefab("WishListRegisterManager")]
    public class WishListRegisterManager : Manager
    {
        /// <summary>
        /// Callers name the two kinds of entry in several ways; the aliases keep one value per kind.
        /// </summary>
        public enum WishListType
        {
            Potion = 0,
            CollectibleCraft = 1,

            Recipe = Potion,
            Main = Potion,
            CraftingRecipe = CollectibleCraft,
            Collectible = CollectibleCraft,
            Ordered = CollectibleCraft,
        }

        [Serializable]
        public class WishListData
        {
            public string RecipeKey;
            public WishListType Type;
            public int Amount;

            public WishListData()
            {
            }

            public WishListData(string recipeKey, WishListType type, int amount)
            {
                RecipeKey = recipeKey;
                Type = type;
                Amount = amount;
            }
        }

        [Serializable]
        private class SaveData
        {
            public List<WishListData> WishListDataList = new List<WishListData>();
            public List<string> ChangedWishListDataList = new List<string>();
        }

        private const string WISH_LIST_SAVE_KEY = "System_WishList_Data";

        private readonly List<WishListData> _wishListDataList = new List<WishListData>();
        private readonly List<string> _changedWishListDataList = new List<string>();

        private OrderableOperation _saveOperation;
        private OrderableOperation _loadOperation;

        public event Action<string> OnRegistered;
        public event Action<string> OnUnregistered;
        public event Action OnWishListDataChanged;

        public IReadOnlyList<WishListData> WishListDataList => _wishListDataList;
        public List<string> ChangedWishListDataList => _changedWishListDataList;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void CreateOnStart()
        {
            // Created up front so that its load operation is registered before any save is loaded.
            TryGet(out WishListRegisterManager _);
        }

        private void OnEnable()
        {
            _saveOperation = new OrderableOperation(Save, OrderableOperation.PredefinedOrder.Recipe, OrderableOperation.Priority.High);
            _loadOperation = new OrderableOperation(Load, OrderableOperation.PredefinedOrder.Recipe, OrderableOperation.Priority.High);
            SaveOperationHandler.RegisterOperationToEvent(_saveOperation, _loadOperation);
        }

        private void OnDisable()
        {
            SaveOperationHandler.UnregisterOperationToEvent(_saveOperation, _loadOperation);
        }

        public bool IsRegistered(string key) => GetWishListData(key) != null;

        public bool IsRegistered(string key, WishListType type) =>
            _wishListDataList.Any(x => x.RecipeKey == key && x.Type == type);

        public void Register(string key, WishListType type, int amount = 1)
        {
            if (string.IsNullOrEmpty(key) || amount <= 0)
                return;

            var data = _wishListDataList.FirstOrDefault(x => x.RecipeKey == key);
            if (data != null)
            {
                data.Amount = Mathf.Max(data.Amount, amount);
            }
            else
            {
                _wishListDataList.Add(new WishListData(key, type, amount));
            }

            OnRegistered?.Invoke(key);
            OnWishListDataChanged?.Invoke();
        }

        public void Unregister(string key)
        {
            if (_wishListDataList.RemoveAll(x => x.RecipeKey == key) == 0)
                return;

            _changedWishListDataList.Remove(key);
            OnUnregistered?.Invoke(key);
            OnWishListDataChanged?.Invoke();
        }

        /// <summary>
        /// Adds the potion recipe of every item a delivery asks for, wishing as many as are asked.
        /// </summary>
        public void RegisterDeliveryPotionRecipe(ISlotItem[] offeringItems)
        {
            if (offeringItems == null)
                return;

            var table = BrewingRecipeDataTableAsset.Table;
            foreach (var slotItem in offeringItems)
            {
                if (slotItem is not SlotItemAmount itemAmount || itemAmount.ItemDefinition == null || table == null)
                    continue;

                var recipe = table.Values.FirstOrDefault(x => x != null && x.OutputItem == itemAmount.ItemDefinition);
                if (recipe == null)
                    continue;

                Register(recipe.ID, WishListType.Potion, Mathf.Max(1, slotItem.Amount));
                CheckWishListDataIsChanged(recipe.ID);
            }
        }

        /// <summary>
        /// The entry under the key, or the potion entry whose recipe makes the item of that name; null if none.
        /// </summary>
        public WishListData GetWishListData(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;

            var data = _wishListDataList.FirstOrDefault(x => x.RecipeKey == key);
            if (data != null)
                return data;

            var table = BrewingRecipeDataTableAsset.Table;
            if (table == null)
                return null;

            return _wishListDataList.FirstOrDefault(x => x.Type == WishListType.Potion
                && table.TryGetBrewingRecipe(x.RecipeKey, out var recipe)
                && recipe.OutputItem != null && recipe.OutputItem.name == key);
        }

        public void SetWishListDataAmount(string key, int amount)
        {
            var data = _wishListDataList.FirstOrDefault(x => x.RecipeKey == key);
            if (data == null || data.Amount == amount)
                return;

            data.Amount = amount;
            OnWishListDataChanged?.Invoke();
        }

        /// <summary>
        /// Marks the entry as changed (unread) or clears that mark.
        /// </summary>
        public void CheckWishListDataIsChanged(string key, bool isChanged = true)
        {
            bool wasChanged = _changedWishListDataList.Contains(key);
            if (isChanged && !wasChanged && IsRegistered(key))
                _changedWishListDataList.Add(key);
            else if (!isChanged && wasChanged)
                _changedWishListDataList.Remove(key);
            else
                return;

            OnWishListDataChanged?.Invoke();
        }

        /// <summary>
        /// Whether any wished recipe needs the item of that name, directly or as part of a crafted ingredient.
        /// </summary>
        public bool IsRequiredIngredient(string itemName)
        {
            if (string.IsNullOrEmpty(itemName))
                return false;

            return _wishListDataList.Any(x => GetIngredients(x).Any(ingredient => ingredient.name == itemName));
        }

        public bool IsAnyWishedIngredients(ItemDefinition itemDefinition)
        {
            return itemDefinition != null && IsRequiredIngredient(itemDefinition.name);
        }

        private static IEnumerable<ItemDefinition> GetIngredients(WishListData data)
        {
            IEnumerable<ItemDefinition> direct = Enumerable.Empty<ItemDefinition>();
            if (data.Type == WishListType.Potion)
            {
                var table = BrewingRecipeDataTableAsset.Table;
                if (table != null && table.TryGetBrewingRecipe(data.RecipeKey, out var recipe))
                    direct = recipe.Ingredients;
            }
            else
            {
                var table = CollectiblesCraftingRecipeDataTableAsset.Table;
                var output = InventorySystemManager.GetItemDefinition(data.RecipeKey);
                if (table != null && output != null && table.TryGetRecipe(output, out var recipe))
                    direct = recipe.Ingredients.Select(x => x.ItemDefinition);
            }

            foreach (var ingredient in direct)
            {
                if (ingredient == null)
                    continue;

                yield return ingredient;

                var craftingRecipe = InventorySystemManager.GetCraftingRecipe(ingredient.name);
                if (craftingRecipe == null)
                    continue;

                foreach (var part in craftingRecipe.Ingredients.ItemDefinitionAmounts)
                    yield return part.ItemDefinition;
            }
        }

        private IEnumerator Save()
        {
            SaveFunction.Save(WISH_LIST_SAVE_KEY, new SaveData
            {
                WishListDataList = new List<WishListData>(_wishListDataList),
                ChangedWishListDataList = new List<string>(_changedWishListDataList),
            });
            yield break;
        }

        private IEnumerator Load()
        {
            _wishListDataList.Clear();
            _changedWishListDataList.Clear();
            if (SaveFunction.Load(WISH_LIST_SAVE_KEY, out SaveData saveData) && saveData != null)
            {
                _wishListDataList.AddRange(saveData.WishListDataList.Where(x => x != null));
                _changedWishListDataList.AddRange(saveData.ChangedWishListDataList);
            }

            OnWishListDataChanged?.Invoke();
            yield break;
        }
    }
}
