/*
 * Ties a manufacture machine to crafting. It stores the active recipe and quantity, then runs
 * either the built-in craft or a processor supplied by the caller. The built-in craft takes
 * ingredients from the player inventory and puts the results into a separate cache inventory.
 * TryStartCraft must succeed before TryGiveResult, TryTakeIngredientManually or
 * TryGiveResultManually do anything, because each of them checks IsCrafting, which only tests
 * whether a recipe is stored. Machine state changes pass the ingredient or output item and its
 * quantity to a UnityEvent for slot UI. The recipe name, the quantity and the first cached stack
 * are saved under the machine's key and restored only when the machine is not idle.
 */
using System;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Manufacture.Module.Progression;
using TalviNex.Save;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Events;

namespace TalviNex.Manufacture.Module
{
    /// <summary>
    /// Unity adds a ManufactureCrafter when this component is attached, and FetchAllDependencies
    /// fills Crafter from that same game object.
    /// </summary>
    [RequireComponent(typeof(ManufactureCrafter))]
    public class ManufactureCrafterModule : ManufactureMachineModule
    {
        #region 데이터

        /// <summary>
        /// Bundles the exact values TryStartCraft received so that a custom processor can decide
        /// the craft on its own.
        /// </summary>
        public class CustomProcessorArgs
        {
            public readonly CraftingRecipe Recipe;
            public readonly bool CheckPlayerInventorySpace;

            /// <summary>
            /// The constructor always overwrites this default of 1, so Quantity is whatever the
            /// caller passed, including zero or a negative number.
            /// </summary>
            public readonly int Quantity = 1;
            
            public CustomProcessorArgs(CraftingRecipe recipe, int quantity, bool checkPlayerInventorySpace)
            {
                this.Recipe = recipe;
                this.Quantity = quantity;
                this.CheckPlayerInventorySpace = checkPlayerInventorySpace;
            }
        }
        
        /// <summary>
        /// Return true when the craft is accepted; false makes TryStartCraft log an error, clear
        /// the recipe and return false.
        /// </summary>
        public delegate bool CustomProcessorMethod(CustomProcessorArgs args);
        
        /// <summary>
        /// Items are stored by name and looked up again through InventorySystemManager on load; a
        /// null or empty name means there is nothing to restore.
        /// </summary>
        [Serializable]
        public class SaveData
        {
            public string CraftingRecipeName;
            public int CraftingQuantity;

            public string CachedItemName;
            public int CachedItemAmount;

            public bool HasRecipe => !string.IsNullOrEmpty(CraftingRecipeName);
            public bool HasCache => !string.IsNullOrEmpty(CachedItemName);
        }
        #endregion
        
        
        #region 설정

        [field: Header("설정")]
        [field: SerializeField, Label("인벤토리 공간 부족 문구")]
        public LocalizedString NotEnoughSlotMessage { get; private set; }
        [field: SerializeField, Label("재료 부족 문구")]
        public LocalizedString NotEnoughIngredientsMessage { get; private set; }

        /// <summary>
        /// Invoked with the item definition, the quantity, and a third argument that this class
        /// always passes as null.
        /// </summary>
        [SerializeField, Label("가공 상태가 변화했을 때 (ItemSlotUIView 훅)")]
        private UnityEvent<ItemDefinition, int?, int?> _onCraftingStateChanged;
        #endregion

        #region 의존 기능

        /// <summary>
        /// Holds the crafted results until they are handed to the player; if unset, it is taken
        /// from the first Inventory found in children.
        /// </summary>
        [field: Header("의존 기능")]
        [field: SerializeField, Label("캐시 인벤토리"), Required(
            "ManufactureMachine가 있는 부모 게임 오브젝트 안에 인벤토리 컴포넌트가 있는 게임 오브젝트를 두거나 필드에 직접 지정하세요.")]
        public Inventory CraftCacheInventory { get; private set; }

        [field: SerializeField, Label("조합기")]
        public ManufactureCrafter Crafter { get; private set; }
        #endregion

        private CraftingRecipe _craftingRecipe;
        public CraftingRecipe CraftingRecipe => _craftingRecipe;

        private int _craftingQuantity;
        public int CraftingQuantity => _craftingQuantity;

        /// <summary>
        /// True from a successful SetCraftingData with a non-null recipe until ClearCraftingData; a
        /// failed start clears it again.
        /// </summary>
        public bool IsCrafting => _craftingRecipe != null;

        public Inventory PlayerInventory => InventoryUtility.PlayerInventory;

        /// <summary>
        /// Reports only the first stack of the cache and ignores any others; returns null when the
        /// cache is empty.
        /// </summary>
        public ItemAmount? GetCachedItemAmount()
        {
            var itemStacks = CraftCacheInventory.MainItemCollection.GetAllItemStacks();
            if (itemStacks.Count == 0)
            {
                return null;
            }
            
            return itemStacks[0]?.ItemAmount;
        }

        public ItemDefinition CraftingRecipeIngredient { get; private set; }
        public ItemDefinition CraftingRecipeOutput { get; private set; }

        /// <summary>
        /// Empties the cache before adding, so a loaded amount replaces existing contents rather
        /// than stacking on them; a null value leaves the cache empty.
        /// </summary>
        internal void SetCachedItemAmount(ItemAmount? value)
        {
            CraftCacheInventory.MainItemCollection.RemoveAll(true);

            if (value == null)
            {
                return;
            }

            var itemInfo = new ItemInfo(value.Value);
            CraftCacheInventory.MainItemCollection.AddItem(itemInfo, null);
        }

        /// <summary>
        /// 레시피가 설정되어 있으며, 그 레시피가 TIngredients 제네릭 타입일 경우 out 매개변수에 레시피 데이터를 할당해서 가져옵니다.
        /// </summary>
        public bool TryGetTypedIngredients<TIngredients>(out TIngredients ingredients)
            where TIngredients : CraftingIngredients
        {
            // Assigned up front because an out parameter must be set on every path, so a false
            // result always yields null.
            ingredients = null;

            // ReSharper disable once UseNegatedPatternInIsExpression
            if (!IsCrafting || CraftingRecipe.Ingredients is not TIngredients typedIngredients)
            {
                return false;
            }

            ingredients = typedIngredients;
            return true;
        }

        /// <summary>
        /// 가공의 조건 그리고 결과물을 내놓는 과정을 임의의 규칙에 따라 수행하고 싶을 경우 커스텀 프로세서를 설정하세요.<br/>
        /// 규칙에 따라 결과물이 나올 필요가 없다면 (또는 규칙에 따라 조합할 수 없다면) false, 결과물이 나왔다면 true를 반환하세요.
        /// </summary>
        public void SetCustomCraftProcessor(CustomProcessorMethod customProcessorMethod)
        {
            // Passing null brings back the built-in process, which TryStartCraft selects whenever
            // this field is null.
            _customCraftProcessor = customProcessorMethod;
        }

        private CustomProcessorMethod _customCraftProcessor;

        public void NotifyNotEnoughInventorySpace()
        {
            NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High,
                new SystemMessageFormat(NotEnoughSlotMessage.GetLocalizedString()));
        }

        /// <summary>
        /// Runs from OnValidate and the inspector button, and fills only fields that are still
        /// unset, so references assigned by hand are kept.
        /// </summary>
        protected override void FetchAllDependencies()
        {
            base.FetchAllDependencies();

            if (!CraftCacheInventory)
            {
                CraftCacheInventory = GetComponentInChildren<Inventory>();
            }

            if (!Crafter)
            {
                Crafter = GetComponent<ManufactureCrafter>();
            }
        }

        /// <summary>
        /// Returns false without touching any state while a craft is already stored. Otherwise the
        /// data is set first, and every failure path clears it again, so afterwards IsCrafting is
        /// true only on success.
        /// </summary>
        public bool TryStartCraft(CraftingRecipe recipe, int quantity, bool checkPlayerInventorySpace = true)
        {
            // Clearing here stops a failed attempt from leaving IsCrafting true, which would block
            // every later TryStartCraft.
            void CatchFailure()
            {
                Debug.LogError($"[{nameof(ManufactureCrafterModule)}] 조합을 수행하지 못했습니다.", gameObject);
                ClearCraftingData();
            }

            if (IsCrafting)
            {
                return false;
            }

            // Set before either process runs, so CraftingRecipeIngredient and CraftingRecipeOutput
            // are already filled while the custom processor executes.
            SetCraftingData(recipe, quantity);

            // 두 가지 조합 프로세스를 사용가능.

            // 1. 기본 조합 프로세스 - 인벤토리의 재료를 체크하여 캐시 인벤토리에 결과물 지급.
            if (_customCraftProcessor is null)
            {
                // The space check happens before any ingredients are consumed; passing false for
                // checkPlayerInventorySpace skips it.
                if (checkPlayerInventorySpace && !IsPlayerInventorySlotEnoughToCraft(recipe, quantity))
                {
                    NotifyNotEnoughInventorySpace();
                    CatchFailure();

                    return false;
                }

                // Ingredients come from the player inventory and the results go into the cache,
                // not straight to the player.
                var result = Crafter.Craft(PlayerInventory, CraftCacheInventory, recipe, quantity);

                if (!result.Success)
                {
                    CatchFailure();

                    return false;
                }
            }
            // 2. 커스텀 조합 프로세스 - 임의의 규칙에 따라 True를 반환할 경우 이후 가공을 처리함.
            else
            {
                // 조합 커스텀 프로세서의 return으로 false가 나온 경우.
                if (!_customCraftProcessor.Invoke(new CustomProcessorArgs(recipe, quantity, checkPlayerInventorySpace)))
                {
                    CatchFailure();

                    return false;
                }
            }

            // On success the recipe stays stored until TryGiveResult succeeds or ClearCraftingData
            // is called.
            return true;
        }

        /// <summary>
        /// Derives the ingredient and output definitions from the recipe with ManufactureCrafter's
        /// static helpers; a null recipe resets both, which is how ClearCraftingData works.
        /// </summary>
        private void SetCraftingData(CraftingRecipe recipe, int quantity)
        {
            _craftingRecipe = recipe;
            _craftingQuantity = quantity;

            // Uses Unity's object truth test, so a destroyed recipe asset is treated like null.
            if (recipe)
            {
                CraftingRecipeIngredient = ManufactureCrafter.GetIngredientFromRecipe(recipe);
                CraftingRecipeOutput = ManufactureCrafter.GetOutputFromRecipe(recipe);
            }
            else
            {
                CraftingRecipeIngredient = null;
                CraftingRecipeOutput = null;
            }
        }

        public bool IsPlayerInventorySlotEnoughToCraft(CraftingRecipe recipe, int quantity = 1)
        {
            return Crafter.IsInventorySlotEnough(PlayerInventory, recipe, quantity);
        }

        public void ClearCraftingData()
        {
            SetCraftingData(null, 0);
        }

        /// <summary>
        /// 캐시 인벤토리의 아이템을 플레이어 인벤토리로 넘깁니다.
        /// </summary>
        public bool TryGiveResult()
        {
            if (!IsCrafting)
            {
                Debug.LogError($"[{nameof(ManufactureCrafterModule)}] 레시피가 설정되어 있지 않아 캐시 아이템 꺼내기를 중단합니다.", gameObject);
                return false;
            }

            // On failure the recipe and the cache are kept, so the player can free some space and
            // call this again.
            if (InventoryUtility.GiveAllItems(CraftCacheInventory.MainItemCollection,
                    InventoryUtility.PlayerInventory.MainItemCollection, InventoryUtility.NotificationType.Default))
            {
                ClearCraftingData();
                return true;
            }

            NotifyNotEnoughInventorySpace();
            return false;
        }

        [Obsolete("TryGiveResult를 대신 사용하세요.")]
        public bool TryTakeResult()
        {
            return TryGiveResult();
        }
        
        /// <summary>
        /// 지급받은 레시피 재료의 개수를 인벤토리에서 지정된 수량만큼 차감합니다.<br/>
        /// 차감에 성공했다면 true, 오류가 나는 경우 false를 반환합니다.
        /// </summary>
        public bool TryTakeIngredientManually(int amount)
        {
            // Requires a stored recipe, because the item to remove is CraftingRecipeIngredient.
            if (!IsCrafting)
            {
                Debug.LogError($"[{nameof(ManufactureCrafterModule)}] 레시피가 설정되어 있지 않아 임의 재료 수량 차감을 처리하지 못했습니다.", gameObject);
                return false;
            }

            if (amount <= 0)
            {
                Debug.LogWarning($"[{nameof(ManufactureCrafterModule)}] 레시피의 재료를 차감할 수 없는 수량으로 차감하려 시도했습니다. ({amount})", gameObject);
                return false;
            }

            var ingredientCount = InventoryUtility.GetItemCount(PlayerInventory,
                CraftingRecipeIngredient);

            // Nothing is removed unless the whole amount is present; for example, holding 3 with
            // amount 5 returns false and leaves all 3 in place.
            if (ingredientCount < amount)
            {
                return false;
            }
            
            var itemInfo = new ItemInfo(new ItemAmount(CraftingRecipeIngredient, amount));
            InventoryUtility.RemoveItem(PlayerInventory, itemInfo);
            
            return true;
        }

        /// <summary>
        /// Adds output items directly to the player without using the cache or clearing the recipe,
        /// and returns how many were actually added, or 0 for invalid calls.
        /// </summary>
        public int TryGiveResultManually(int amount, bool disallowPartialTransfer = false)
        {
            if (!IsCrafting)
            {
                Debug.LogError($"[{nameof(ManufactureCrafterModule)}] 레시피가 설정되어 있지 않아 임의 결과물 수량 지급을 처리하지 못했습니다.", gameObject);
                return 0;
            }
            
            if (amount <= 0)
            {
                Debug.LogWarning($"[{nameof(ManufactureCrafterModule)}] 레시피의 결과물을 지급할 수 없는 수량으로 지급하려 시도했습니다. ({amount})", gameObject);
                return 0;
            }

            var itemInfo = new ItemInfo(new ItemAmount(CraftingRecipeOutput, amount));

            // With partial transfer disallowed, nothing is added unless everything fits: for
            // amount 10 with room for 6, it returns 0. Without this check, 6 are added, the
            // message is shown, and 6 is returned.
            if (disallowPartialTransfer)
            {
                var canAddAmount = InventoryUtility.CanAddItem(PlayerInventory, itemInfo);
                
                if (canAddAmount < amount)
                {
                    NotifyNotEnoughInventorySpace();
                    return 0;
                }
            }
            
            var addedAmount = InventoryUtility.AddItem(PlayerInventory, itemInfo, null,
                InventoryUtility.NotificationType.Default);

            if (addedAmount < amount)
            {
                NotifyNotEnoughInventorySpace();
            }

            return addedAmount;
        }

        /// <summary>
        /// Does nothing when no recipe is stored. Working reports the ingredient, Finished reports
        /// the output, and any other state sends a null item with a null quantity.
        /// </summary>
        internal override void OnMachineStateChanged(ManufactureProgressionState state,
            bool initialize = false)
        {
            if (!IsCrafting)
            {
                return;
            }
            
            ItemDefinition itemDefinition = null;
            int? quantity = _craftingQuantity;

            switch (state)
            {
                case ManufactureProgressionState.Working:
                    itemDefinition = CraftingRecipeIngredient;
                    break;
                
                case ManufactureProgressionState.Finished:
                    itemDefinition = CraftingRecipeOutput;
                    break;

                default:
                    quantity = null;
                    break;
            }

            _onCraftingStateChanged?.Invoke(itemDefinition, quantity, null);
        }
        
        /// <summary>
        /// Combined by the base class into the machine's save key plus "_CrafterModule".
        /// </summary>
        protected override string _saveKeyPostfix => "CrafterModule";

        /// <summary>
        /// Always writes a record; while no recipe or cache exists, the name fields stay null, so
        /// HasRecipe and HasCache read false on load.
        /// </summary>
        public override void OnSave()
        {
            var cacheItemAmount = GetCachedItemAmount();
            var data = new SaveData();
            
            if (_craftingRecipe)
            {
                data.CraftingRecipeName = _craftingRecipe.name;
                data.CraftingQuantity = _craftingQuantity;
            }
            
            if (cacheItemAmount != null)
            {
                data.CachedItemName = cacheItemAmount.Value.Item.name;
                data.CachedItemAmount = cacheItemAmount.Value.Amount;
            }
            
            SaveFunction.Save(SaveKey, data);
        }

        public override void OnLoad()
        {
            // With no stored record, the current recipe and cache are left as they are.
            if (!SaveFunction.Load<SaveData>(SaveKey, out var saveData))
            {
                return;
            }

            if (saveData == null)
            {
                Debug.LogError($"[{nameof(ManufactureCrafterModule)}] {SaveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }

            // Only a busy machine restores its recipe and cache; an idle machine clears both, so
            // no stale cached items stay behind.
            if (Machine.State != ManufactureProgressionState.Idle)
            {
                if (saveData.HasRecipe)
                {
                    var saveRecipe =
                        InventorySystemManager.GetCraftingRecipe(saveData.CraftingRecipeName);

                    SetCraftingData(saveRecipe, saveData.CraftingQuantity);
                }
                
                ItemAmount? saveCache = null;

                if (saveData.HasCache)
                {
                    var saveCacheItem = InventorySystemManager.GetItemDefinition(saveData.CachedItemName);
                    saveCache = new ItemAmount(saveCacheItem, saveData.CachedItemAmount);
                }

                SetCachedItemAmount(saveCache);
            }
            else
            {
                ClearCraftingData();
                SetCachedItemAmount(null);
            }
            
            // Raised after the restore so that slot UI matches the loaded state; it does nothing
            // if no recipe was restored.
            OnMachineStateChanged(Machine.State, true);
        }
    }
}
