/*
 * Tracks which collectible crafting recipes the player has registered and how many times each was
 * crafted, in static state keyed first by recipe type and then by recipe key. A recipe gets
 * registered by consuming one recipe item, and crafting is only allowed for registered recipes.
 * Each craft spends ingredients and currency from the player, adds one output item and increments
 * the count. Initialize must run before any lookup, because every type lookup indexes the outer
 * dictionary directly. The companion saver reads and replaces both static collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.Core.CollectiblesCraftingSystem // Assembly Definition: TalviNex.Core.CollectiblesCraftingSystem
{
    public static class CollectiblesCraftingSystemManager
    {
        /// <summary>
        /// Outer key is every recipe type except None, each filled by Initialize; inner key is the
        /// recipe key and the value is its craft count. A recipe counts as registered exactly when
        /// its key is present, and it starts at 0 when registered.
        /// </summary>
        internal static Dictionary<CollectiblesCraftingRecipeType, Dictionary<string/*key*/, int/*crafted recipe count*/>> _registeredCraftCountDictionary;
        /// <summary>
        /// Recipe keys recorded through AddUpdatedRegisteredRecipe; IsNewRegisteredRecipe reports a
        /// key as new while it is absent here.
        /// </summary>
        internal static string[] _updatedRegisteredCraftingRecipes;

        /// <summary>
        /// Each unlock flag is read from a global variable whose ID comes from the common data
        /// table on every access, so the result is never cached.
        /// </summary>
        public static bool IsGridBuildingPropCraftUnlocked => GlobalVariable.Get<bool>(_commonDataTable.GridBuildingPropCraftUnlockGlobalVariableID);
        public static bool IsBroomstickCraftUnlocked => GlobalVariable.Get<bool>(_commonDataTable.BroomstickCraftUnlockGlobalVariableID);
        public static bool IsEllieSkinCraftUnlocked => GlobalVariable.Get<bool>(_commonDataTable.EllieSkinCraftUnlockGlobalVariableID);

        public static IEnumerator CraftingEffectSequenceCoroutine = null;

        /// <summary>
        /// Both tables are looked up from the content database on every access rather than stored.
        /// </summary>
        private static CollectiblesCraftingCommonDataTableAsset _commonDataTable => ContentDatabaseHandler.GetTable<CollectiblesCraftingCommonDataTableAsset>();
        private static CollectiblesCraftingRecipeDataTableAsset _recipeDataTable => ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>();

        private static Inventory _playerInventory => InventoryUtility.PlayerInventory;

        /// <summary>
        /// Resets all static state at subsystem registration and creates an empty inner dictionary
        /// for each non-None type. Any counts held before are discarded.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        public static void Initialize()
        {
            _registeredCraftCountDictionary = new();
            _updatedRegisteredCraftingRecipes = Array.Empty<string>();
            foreach (CollectiblesCraftingRecipeType type in Enum.GetValues(typeof(CollectiblesCraftingRecipeType)).Cast<CollectiblesCraftingRecipeType>())
            {
                if (type == CollectiblesCraftingRecipeType.None) continue;
                _registeredCraftCountDictionary.Add(type, new());
            }
        }

        /// <summary>
        /// Subscribes Initialize to the loader's before-scene-loading event, so the state is reset
        /// again each time that event fires, not only at startup.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void AddInitializeOnBeforeLoadAction() => GameLoader.OnBeforeSceneLoading += Initialize;

        /// <summary>
        /// Overwrites any previously set coroutine; only the reference is stored.
        /// </summary>
        public static void SetCraftingEffect(IEnumerator craftingEffectSequenceCoroutine)
        {
            CraftingEffectSequenceCoroutine = craftingEffectSequenceCoroutine;
        }

        public static bool IsRegistered(ItemDefinition outputItemDefinition)
        {
            if (outputItemDefinition == null || !TryGetRecipeData(outputItemDefinition, out var recipeData)) return false;
            return IsRegistered(recipeData.Key, recipeData.Type);
        }

        /// <summary>
        /// Returns how many recipes of the type are registered, not how many crafts were made. None
        /// or any other unlisted type throws.
        /// </summary>
        public static int GetRegisteredCraftingRecipeCount(CollectiblesCraftingRecipeType type)
        {
            return type switch
            {
                CollectiblesCraftingRecipeType.GridBuildingProp => _registeredCraftCountDictionary[CollectiblesCraftingRecipeType.GridBuildingProp].Count,
                CollectiblesCraftingRecipeType.Broomstick => _registeredCraftCountDictionary[CollectiblesCraftingRecipeType.Broomstick].Count,
                CollectiblesCraftingRecipeType.EllieSkin => _registeredCraftCountDictionary[CollectiblesCraftingRecipeType.EllieSkin].Count,
                _ => throw new ArgumentOutOfRangeException(),
            };
        }

        public static bool IsRegisteredByRecipeItem(ItemDefinition recipeItemDefinition)
        {
            if (recipeItemDefinition == null || !TryGetRecipeDataByRecipeItemDefinition(recipeItemDefinition, out var recipeData)) return false;
            return IsRegistered(recipeData.Key, recipeData.Type);
        }

        public static bool IsRegistered(CollectiblesCraftingRecipeData recipeData)
        {
            if (recipeData == null) return false;
            return IsRegistered(recipeData.Key, recipeData.Type);
        }

        /// <summary>
        /// Rejecting None first matters because None has no entry in the outer dictionary and its
        /// indexer would throw.
        /// </summary>
        public static bool IsRegistered(string recipeGUID, CollectiblesCraftingRecipeType type)
        {
            if (string.IsNullOrEmpty(recipeGUID) || type == CollectiblesCraftingRecipeType.None) return false;
            return _registeredCraftCountDictionary[type].ContainsKey(recipeGUID);
        }

        /// <summary>
        /// 레시피 아이템 등록 메서드입니다.
        /// </summary>
        /// <param name="recipeItem"> 레시피 아이템 </param>
        /// <param name="notify"> 등록 여부 알림을 출력하는 옵션값입니다. </param>
        public static bool TryRegisterRecipe(ItemInfo recipeItem, bool notify = true)
        {
            // The recipe item's definition selects the recipe data; an unknown definition returns
            // false after the lookup logs an error.
            if (!TryGetRecipeDataByRecipeItemDefinition(recipeItem.Item.ItemDefinition, out var recipeData)) return false;
            if (IsRegistered(recipeData))
            {
                Debug.Log($"[제작 시스템] {recipeItem} 수집물품에 대응하는 레시피는 이미 등록되어 있습니다.");
                if (notify) NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_commonDataTable.GetLocalizedAlreadyRegisteredRecipeSystemMessage()));
                return false;
            }
            // Registration proper, including taking the recipe item from the inventory, happens in
            // the private overload.
            return TryRegisterRecipe(recipeItem, recipeData, notify);
        }

        public static bool IsCraftUnlocked(ItemDefinition outputItemDefinition)
        {
            if (outputItemDefinition == null || !TryGetRecipeData(outputItemDefinition, out var recipeData)) return false;
            return IsCraftUnlocked(recipeData);
        }

        public static bool IsCraftUnlockedByRecipeItem(ItemDefinition recipeItemDefinition)
        {
            if (recipeItemDefinition == null || !TryGetRecipeDataByRecipeItemDefinition(recipeItemDefinition, out var recipeData)) return false;
            return IsCraftUnlocked(recipeData);
        }

        /// <summary>
        /// Unlocking is per type, not per recipe: every recipe of a type shares that type's global
        /// flag. None throws.
        /// </summary>
        public static bool IsCraftUnlocked(CollectiblesCraftingRecipeData recipeData)
        {
            if (recipeData == null) return false;
            return recipeData.Type switch
            {
                CollectiblesCraftingRecipeType.GridBuildingProp => IsGridBuildingPropCraftUnlocked,
                CollectiblesCraftingRecipeType.Broomstick => IsBroomstickCraftUnlocked,
                CollectiblesCraftingRecipeType.EllieSkin => IsEllieSkinCraftUnlocked,
                _ => throw new ArgumentOutOfRangeException(),
            };
        }

        /// <summary>
        /// TryAdd is what blocks duplicates: an already present key returns false before any item
        /// is removed. On success the key starts with a craft count of 0 and one unit of the recipe
        /// item is taken from the player inventory.
        /// </summary>
        private static bool TryRegisterRecipe(ItemInfo recipeItemInfo, CollectiblesCraftingRecipeData recipeData, bool notify = true)
        {
            if (recipeData == null || recipeData.Type == CollectiblesCraftingRecipeType.None) return false;
            if (!_registeredCraftCountDictionary[recipeData.Type].TryAdd(recipeData.Key, 0)) return false;
            InventoryUtility.RemoveItem(_playerInventory, new ItemInfo(recipeItemInfo, 1));
            // The display name is resolved before notifying so the success message can include it.
            var name = InventoryPredefinedRule.Default.GetItemName(recipeItemInfo.Item);
            if (notify) NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_commonDataTable.GetLocalizedRegisterRecipeSuccessfullySystemMessage(name)));
            return true;
        }

        /// <summary>
        /// On failure craftCount is -1, which a registered recipe can never hold, because counts
        /// start at 0 and only increase.
        /// </summary>
        public static bool TryGetCraftCount(ItemDefinition outputItemDefinition, out int craftCount)
        {
            if (outputItemDefinition == null || !TryGetRecipeData(outputItemDefinition, out var recipeData))
            {
                craftCount = -1;
                return false;
            }
            return TryGetCraftCount(recipeData, out craftCount);
        }

        public static bool TryGetCraftCountByRecipeItem(ItemDefinition recipeItemDefinition, out int craftCount)
        {
            if (recipeItemDefinition == null || !TryGetRecipeDataByRecipeItemDefinition(recipeItemDefinition, out var recipeData))
            {
                craftCount = -1;
                return false;
            }
            return TryGetCraftCount(recipeData, out craftCount);
        }

        /// <summary>
        /// An unregistered recipe is logged as an error and returns false with -1. Otherwise the
        /// count stored under the recipe's type and key is returned.
        /// </summary>
        public static bool TryGetCraftCount(CollectiblesCraftingRecipeData recipeData, out int craftCount)
        {
            craftCount = -1;
            if (recipeData == null) return false;
            if (!IsRegistered(recipeData))
            {
                Debug.LogError($"[제작 시스템] {recipeData.Output} 수집물품에 대응하는 레시피는 등록되어 있지 않습니다..");
                return false;
            }
            if (recipeData.Type == CollectiblesCraftingRecipeType.None) return false;
            Dictionary<string, int> recipeCountDictionary = _registeredCraftCountDictionary[recipeData.Type];
            craftCount = recipeCountDictionary[recipeData.Key];
            return true;
        }

        /// <summary>
        /// Looks up recipe data by output item definition. The printDebugLog flag only suppresses
        /// the error log for a missing entry; a null definition returns false without logging.
        /// </summary>
        public static bool TryGetRecipeData(ItemDefinition outputItemDefinition, out CollectiblesCraftingRecipeData recipeData, bool printDebugLog = true)
        {
            if (outputItemDefinition == null)
            {
                recipeData = null;
                return false;
            }
            if (!_recipeDataTable.TryGetRecipe(outputItemDefinition, out recipeData))
            {
                if (printDebugLog) Debug.LogError($"[제작 시스템] {outputItemDefinition} 수집물품에 대응하는 레시피 데이터가 존재하지 않습니다.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as TryGetRecipeData but keyed by the recipe item's definition; here a null
        /// definition is also logged when printDebugLog is true.
        /// </summary>
        public static bool TryGetRecipeDataByRecipeItemDefinition(ItemDefinition recipeItemDefinition, out CollectiblesCraftingRecipeData recipeData, bool printDebugLog = true)
        {
            if (recipeItemDefinition == null || !_recipeDataTable.TryGetRecipeByRecipeItem(recipeItemDefinition, out recipeData))
            {
                if (printDebugLog) Debug.LogError($"[제작 시스템] {recipeItemDefinition} 레시피 아이템에 대응하는 레시피 데이터가 존재하지 않습니다.");
                recipeData = null;
                return false;
            }
            return true;
        }

        public static bool TryGetAllRegisteredPropRecipeData(out IEnumerable<CollectiblesCraftingRecipeData> craftingRecipeDatas)
        {
            if (!_registeredCraftCountDictionary.Values.Select(x => x.Keys).ToArray().Any())
            {
                craftingRecipeDatas = null;
                return false;
            }
            // The Where is deferred, so registrations made after this call but before enumeration
            // are reflected. A recipe is included when its key appears under any type.
            craftingRecipeDatas =
                _recipeDataTable.Values.Where(x => _registeredCraftCountDictionary.Values.Any(craftCountDictionary => craftCountDictionary.Keys.Contains(x.Key)));
            return true;
        }

        /// <summary>
        /// Order matters: CanCraft runs first, so ingredients and currency are removed only when
        /// the recipe is registered, affordable and has room. The output is added next, the count
        /// is incremented and the log is written last.
        /// </summary>
        public static bool TryCraft(CollectiblesCraftingRecipeData recipeData, out ItemInfo? outputItem)
        {
            // Exceptions from building or writing the log are caught and logged here, so a logging
            // failure cannot change TryCraft's result after the items have already been exchanged.
            static void WriteLog(CollectiblesCraftingRecipeData recipeData)
            {
                // NOTE: 제작 로그 작성
                try
                {
                    List<Log_CraftCollectible.Cost> costs = new();
                    if (recipeData.Ingredients != null && recipeData.Ingredients.Any()) // 재료
                    {
                        foreach (var ingredient in recipeData.Ingredients)
                        {
                            // Ingredients are logged by asset name and amount, and the currency
                            // cost is appended as one more entry.
                            costs.Add(new(ingredient.ItemDefinition.name, ingredient.Amount));
                        }
                    }
                    if (recipeData.RequiredCurrency != CurrencyAmount.None)
                    {
                        costs.Add(new(recipeData.RequiredCurrency.Currency.name, recipeData.RequiredCurrency.Amount));
                    }
                    LogManager.Write(new Log_CraftCollectible(recipeData.Output.name, recipeData.ThemeID, recipeData.Type.ToString(), costs));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Debug.LogError($"[{nameof(CollectiblesCraftingSystemManager)}] 로그 작성 중 오류가 발생했습니다.");
                }
            }
            
            outputItem = null;
            if (recipeData == null || !CanCraft(recipeData)) return false;
            // 인벤토리 및 보유 통화 잔액에서 재료 및 제작 비용 차감하기
            if (recipeData.Ingredients != null && recipeData.Ingredients.Any())
            {
                // Each ingredient is removed in its full recipe amount, which
                // IsIngredientsSufficient checked beforehand.
                foreach (var ingredient in recipeData.Ingredients.Select(x => new ItemInfo(x.ItemDefinition, x.Amount)))
                {
                    InventoryUtility.RemoveItem(_playerInventory, ingredient);
                }
            }
            if (recipeData.RequiredCurrency != CurrencyAmount.None)
            {
                InventoryUtility.RemoveCurrency(recipeData.RequiredCurrency.Currency.name, recipeData.RequiredCurrency.Amount);
            }
            // 제작된 결과물 보유 인벤토리에 추가하기
            outputItem = new ItemInfo(recipeData.Output, 1);
            // Exactly one output item is produced per craft.
            InventoryUtility.AddItem(_playerInventory, outputItem.Value);
            // 제작 횟수 1 증가시키기
            _registeredCraftCountDictionary[recipeData.Type][recipeData.Key]++;

            WriteLog(recipeData);
            
            return true;
        }

        public static bool CanCraft(ItemDefinition outputItemDefinition)
        {
            if (outputItemDefinition == null || !TryGetRecipeData(outputItemDefinition, out var recipeData)) return false;
            return CanCraft(recipeData);
        }

        public static bool CanCraftByRecipeItem(ItemDefinition recipeItemDefinition)
        {
            if (recipeItemDefinition == null || !TryGetRecipeDataByRecipeItemDefinition(recipeItemDefinition, out var recipeData)) return false;
            return CanCraft(recipeData);
        }
        
        /// <summary>
        /// Checks run from cheapest to most costly, and the first failing one returns false. A
        /// recipe with no ingredients or no currency cost skips those checks. The last step
        /// requires IsInventoryFull to return true, which happens when the predicted add succeeds.
        /// </summary>
        public static bool CanCraft(CollectiblesCraftingRecipeData recipeData)
        {
            if (recipeData == null || !IsRegistered(recipeData)) return false;
            if (recipeData.Ingredients != null && recipeData.Ingredients.Any() && !IsIngredientsSufficient(recipeData)) return false;
            if (recipeData.RequiredCurrency != CurrencyAmount.None && !IsMoneySufficient(recipeData)) return false;
            if (!IsInventoryFull(recipeData)) return false;
            return true;
        }

        /// <summary>
        /// Each ingredient is compared against the player's current count of that definition. For
        /// example, an Amount of 3 against 2 held gives 3 &gt; 2, so the method returns false.
        /// </summary>
        public static bool IsIngredientsSufficient(CollectiblesCraftingRecipeData recipeData)
        {
            foreach (var ingredient in recipeData.Ingredients ?? Enumerable.Empty<ItemDefinitionAmount>())
            {
                if (ingredient.Amount > InventoryUtility.GetItemCount(_playerInventory, ingredient.ItemDefinition)) return false;
            }
            return true;
        }
        
        public static bool IsMoneySufficient(CollectiblesCraftingRecipeData recipeData)
        {
            // Null recipe data or a missing currency counts as no cost, so the method returns
            // true.
            if (recipeData == null || recipeData.RequiredCurrency == null || recipeData.RequiredCurrency.Currency == null) return true; // 제작에 요구 화폐가 없으면 true
            // The balance is looked up by currency name, so the comparison uses the name rather
            // than the currency object.
            if (recipeData.RequiredCurrency.Amount > InventoryUtility.GetCurrency(recipeData.RequiredCurrency.Currency.name)) return false;
            return true;
        }

        public static bool IsInventoryFull(CollectiblesCraftingRecipeData recipeData)
        {
            // Ingredients are treated as removed before the output is added, so freed slots count
            // toward space. A null ingredient list counts as no ingredients.
            var requiredItemInfo = recipeData.Ingredients?.Select(x => new ItemInfo(x.ItemDefinition, x.Amount)).ToArray() ?? Array.Empty<ItemInfo>();
            var outputItemInfo = new ItemInfo(recipeData.Output, 1);
            // Returns the prediction result: true when the output fits into the main collection
            // after the ingredients are taken out. The main collection is cast to a fixed-size
            // collection, which this call requires.
            return InventoryUtility.PredictAddItem((FixedSizeItemCollection)_playerInventory.MainItemCollection, requiredItemInfo, new[] { outputItemInfo });
        }

        /// <summary>
        /// Allocates a new array on every call and does not filter out keys that are already
        /// present.
        /// </summary>
        public static void AddUpdatedRegisteredRecipe(string recipeDataKey) => _updatedRegisteredCraftingRecipes = _updatedRegisteredCraftingRecipes.Append(recipeDataKey).ToArray();

        /// <summary>
        /// True when the key has not been recorded, including after RemoveRecord, because cleared
        /// entries become null.
        /// </summary>
        public static bool IsNewRegisteredRecipe(string recipeDataKey) => !_updatedRegisteredCraftingRecipes.Contains(recipeDataKey);

        /// <summary>
        /// Sets every element to null but keeps the array's length. Keys count as new again until
        /// they are re-added.
        /// </summary>
        public static void RemoveRecord() => Array.Clear(_updatedRegisteredCraftingRecipes, 0, _updatedRegisteredCraftingRecipes.Length);
    }
}
