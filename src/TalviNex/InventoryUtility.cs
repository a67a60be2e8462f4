/*
 * Wraps the player's inventory system in static helpers: giving, removing and reading currencies;
 * testing item categories; reading and unequipping equipment slots; and adding, removing, counting
 * and predicting items across item collections. The player's inventory, equipment inventory and
 * currency owner are looked up by identifier from InventorySystemManager on first use and then
 * cached in static fields. Adding and removing walk the inventory's collections. Each collection
 * is filled or drained by repeated single steps until the remaining amount reaches zero or stops
 * changing. CanAddItem and PredictAddItem measure capacity without changing real collections, and
 * AddItemWithFailsafe and GiveAllItems use that check before moving items.
 */
using System;
using System.Linq;
using NaughtyAttributes;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Core.Managers;
using Opsive.UltimateInventorySystem.DropsAndPickups;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;
using static TalviNex.PauseController;
using static TalviNex.StatusEffect;
using TalviNex.UI;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 인벤토리 및 아이템 유틸리티입니다.
    /// </summary>
    public static partial class InventoryUtility
    {
        /// <summary>
        /// Cached currency owner of the inventory registered under INVENTORY_ID_PLAYER, filled by
        /// the getter below.
        /// </summary>
        private static CurrencyOwner _playerCurrencyOwner;
        public static CurrencyOwner PlayerCurrencyOwner
        {
            get
            {
                // The lookup runs only while the cached reference compares equal to null; later
                // reads reuse the same owner.
                if (_playerCurrencyOwner == null)
                    _playerCurrencyOwner = InventorySystemManager.GetInventoryIdentifier(INVENTORY_ID_PLAYER).CurrencyOwner;

                return _playerCurrencyOwner;
            }
        }

        public const string CURRENCY_NAME_MONEY = "Money";
        public const string CURRENCY_NAME_WITCH_MONEY = "WitchMoney";
        public const string CURRENCY_NAME_RITORING = "Ritoring";

        /// <summary>
        /// Adds the amount, then reads the new balance, picks an icon and any achievements, posts
        /// an acquisition notification and logs analytics. For example, a WitchMoney balance of
        /// 12000 after the add requests both the 10000 and 5000 achievements, while 7000 requests
        /// only the 5000 one. Ritoring requests none, and any other name takes the normal coin
        /// path.
        /// </summary>
        private static void GiveCurrency(string currencyName, double value)
        {
            PlayerCurrencyOwner.AddCurrency(InventorySystemManager.GetCurrency(currencyName), value);

            Sprite icon;
            // Read after the add, so the thresholds test the resulting balance, not the amount
            // just given.
            int currency = GetCurrency(currencyName);

            var statsAndAchievementManager = GameplayIngredients.Manager.Get<StatsAndAchievement.StatsAndAchievementManager>();
            if (currencyName.Equals(CURRENCY_NAME_WITCH_MONEY))
            {
                icon = StaticVariable.WitchCoinIcon;
             
                if (currency >= 5000)
                {
                    if (currency >= 10000)
                        statsAndAchievementManager.UnlockAchievement("ACH_HAVE_LUNACOIN_10000");

                    statsAndAchievementManager.UnlockAchievement("ACH_HAVE_LUNACOIN_5000");
                } 
            }
            else if (currencyName.Equals(CURRENCY_NAME_RITORING))
                icon = StaticVariable.RitoringCoinIcon;
            else
            {
                icon = StaticVariable.NormalCoinIcon;
               
                if (currency >= 5000)
                {
                    if (currency >= 10000)
                        statsAndAchievementManager.UnlockAchievement("ACH_HAVE_GOLD_10000");

                    statsAndAchievementManager.UnlockAchievement("ACH_HAVE_GOLD_5000");
             }
            }

            // The value is truncated to int before formatting. For example, 1234.7 becomes 1234
            // and shows as "+1,234", and zero falls to the third section and shows as "+0".
            NotificationCenter.Notify<IAcquireMessageFormat>(NotificationPath.AcquirementItemMessage, Priority.High,
                new AcquireMessageFormat(icon, string.Format("+{0:#,###;-#,###;0}", (int)value), true));

            DataAnalyticsManager.Instance.CustomLog_GetCurrency(currencyName, value);
        }

        /// <summary>
        /// Unlike giving, removal posts no notification, checks no achievements and logs no
        /// analytics.
        /// </summary>
        public static void RemoveCurrency(string currencyName, double value)
        {
            PlayerCurrencyOwner.RemoveCurrency(InventorySystemManager.GetCurrency(currencyName), value);
        }

        /// <summary>
        /// Reads the player's held amount of the named currency as an int.
        /// </summary>
        public static int GetCurrency(string currencyName)
        {
            return PlayerCurrencyOwner.CurrencyAmount.GetAmountOf(InventorySystemManager.GetCurrency(currencyName));
        }

        public static void GiveMoney(double value)
        {
            GiveCurrency(CURRENCY_NAME_MONEY, value);
        }

        public static void RemoveMoney(double value)
        {
            RemoveCurrency(CURRENCY_NAME_MONEY, value);
        }

        public static int GetMoney()
        {
            return GetCurrency(CURRENCY_NAME_MONEY);
        }

        public static void GiveWitchMoney(double value)
        {
            GiveCurrency(CURRENCY_NAME_WITCH_MONEY, value);
        }

        public static void RemoveWitchMoney(double value)
        {
            RemoveCurrency(CURRENCY_NAME_WITCH_MONEY, value);
        }

        public static void GiveRitoringMoney(double value)
        {
            GiveCurrency(CURRENCY_NAME_RITORING, value);
        }

        public static void RemoveRitoringMoney(double value)
        {
            RemoveCurrency(CURRENCY_NAME_RITORING, value);
        }

        public static int GetWitchMoney()
        {
            return GetCurrency(CURRENCY_NAME_WITCH_MONEY);
        }

        public static int GetRitoringMoney()
        {
            return GetCurrency(CURRENCY_NAME_RITORING);
        }

        /// <summary>
        /// Dispatches by the currency asset's name to the three named give methods. A currency
        /// whose name matches none of the three constants is not given and produces no
        /// notification.
        /// </summary>
        public static void GiveCurrency(CurrencyAmount currency)
        {
            var currencyName = currency.Currency.name;
            if (currencyName.Equals(CURRENCY_NAME_MONEY))
                GiveMoney(currency.Amount);
            else if (currencyName.Equals(CURRENCY_NAME_WITCH_MONEY))
                GiveWitchMoney(currency.Amount);
            else if (currencyName.Equals(CURRENCY_NAME_RITORING))
                GiveRitoringMoney(currency.Amount);
        }

        /// <summary>
        /// Cached equipment inventory registered under INVENTORY_ID_PLAYER_EQUIPMENT, filled lazily
        /// by the getter below.
        /// </summary>
        private static EquipmentInventory _playerEquipment;
        public static EquipmentInventory PlayerEquipment
        {
            get
            {
                // Outside play mode the getter returns null without touching the cache.
                if (!Application.isPlaying)
                    return null;

                // Uses Unity's object truthiness, so a destroyed or never-found component triggers
                // a new lookup. If the registered inventory is not an EquipmentInventory, the cast
                // yields null and the lookup repeats on the next read.
                if (!_playerEquipment)
                    if (InventorySystemManager.InventoryIdentifierRegister.TryGetValue(
                            INVENTORY_ID_PLAYER_EQUIPMENT, out var inventory))
                        _playerEquipment = inventory.Inventory as EquipmentInventory;

                return _playerEquipment;
            }
        }

        public const int INVENTORY_ID_PLAYER_EQUIPMENT = 2;
        public const string CATEGORY_ATTRIBUTE_PLACEHOLDER_ICON = "PlaceholderIcon";

        /// <summary>
        /// Item category IDs resolved through ItemCategoryRegister by IsInherentlyContains.
        /// </summary>
        private const uint CATEGORY_ID_EQUIPPABLE = 2433089822; // Equippable
        private const uint CATEGORY_ID_USABLE = 2318472098; // Usable
        private const uint CATEGORY_ID_EATABLE = 2526798791; // Eatable
        private const uint CATEGORY_ID_BROOMSTICK = 3204120313; // Broomstick

        public const string EQUIPMENT_SLOT_NAME_BROOMSTICK = "Broomstick";
        public const string EQUIPMENT_SLOT_NAME_BAIT = "Bait";

        public const string EQUIPMENT_ATTRIBUTE_NAME_BAIT_TABLE = "ProbabilityTable";

        /// <summary>
        /// True when the item definition's category is, or inherits from, the category with the
        /// given ID. A missing definition or category gives false. An ID absent from the register
        /// logs an error and also gives false.
        /// </summary>
        public static bool IsInherentlyContains(ItemDefinition itemDefinition, uint categoryID)
        {
            if (!itemDefinition || !itemDefinition.Category) return false;

            if (!InventorySystemManager.ItemCategoryRegister.TryGetValue(categoryID, out var category))
            {
                Debug.LogError($"[{nameof(InventoryUtility)}.Equipment] 카테고리 ID '{categoryID}'를 찾지 못했습니다.");
                return false;
            }

            return category.InherentlyContains(itemDefinition.Category);
        }

        /// <summary>
        /// An ItemInfo without an item passes a null definition, which yields false.
        /// </summary>
        private static bool IsInherentlyContains(ItemInfo itemInfo, uint categoryID)
            => IsInherentlyContains(itemInfo.Item?.ItemDefinition, categoryID);

        /// <summary>
        /// A null stack counts as amount 0, so null and empty stacks are never classified as any
        /// category, whatever item they last held.
        /// </summary>
        private static bool IsInherentlyContains(this ItemStack itemStack, uint categoryID)
        => (itemStack?.Amount ?? 0) > 0 && IsInherentlyContains(itemStack?.Item?.ItemDefinition, categoryID);

        public static bool IsBroomstick(ItemInfo itemInfo) => IsInherentlyContains(itemInfo, CATEGORY_ID_BROOMSTICK);
        public static bool IsEquippableItem(ItemInfo itemInfo) => IsInherentlyContains(itemInfo, CATEGORY_ID_EQUIPPABLE);
        public static bool IsUsableItem(ItemInfo itemInfo) => IsInherentlyContains(itemInfo, CATEGORY_ID_USABLE);
        public static bool IsEatableItem(ItemInfo itemInfo) => IsInherentlyContains(itemInfo, CATEGORY_ID_EATABLE);

        public static bool IsBroomstick(this ItemStack itemStack) => itemStack.IsInherentlyContains(CATEGORY_ID_BROOMSTICK);

        public static bool IsEquippableItem(this ItemStack itemStack) =>
            itemStack.IsInherentlyContains(CATEGORY_ID_EQUIPPABLE);

        public static bool IsUsableItem(this ItemStack itemStack) => itemStack.IsInherentlyContains(CATEGORY_ID_USABLE);
        public static bool IsEatableItem(this ItemStack itemStack) => itemStack.IsInherentlyContains(CATEGORY_ID_EATABLE);

        /// <summary>
        /// A null equipment inventory falls back to the player's. An empty slot name, or no
        /// equipment inventory at all, returns ItemInfo.None.
        /// </summary>
        private static ItemInfo GetEquipmentInfoBySlotName(EquipmentInventory equipmentInventory, string slotName)
        {
            if (string.IsNullOrEmpty(slotName))
                return ItemInfo.None;

            if (!equipmentInventory)
                equipmentInventory = PlayerEquipment;

            if (!equipmentInventory)
                return ItemInfo.None;

            return equipmentInventory.GetItemInfoBySlotName(slotName);
        }

        public static ItemInfo GetBroomstickEquipmentInfo(EquipmentInventory equipmentInventory = null) =>
            GetEquipmentInfoBySlotName(equipmentInventory, EQUIPMENT_SLOT_NAME_BROOMSTICK);

        public static ItemInfo GetBaitEquipmentInfo(EquipmentInventory equipmentInventory = null) =>
            GetEquipmentInfoBySlotName(equipmentInventory, EQUIPMENT_SLOT_NAME_BAIT);

        /// <summary>
        /// A slot counts as occupied only when its item info has an amount above zero.
        /// </summary>
        private static bool IsAnyEquippedBySlotName(EquipmentInventory equipmentInventory, string slotName) =>
            GetEquipmentInfoBySlotName(equipmentInventory, slotName).Amount > 0;

        /// <summary>
        /// Same test as IsAnyEquippedBySlotName, with the slot name fixed.
        /// </summary>
        public static bool IsBroomstickEquipped(EquipmentInventory equipmentInventory = null) =>
            GetEquipmentInfoBySlotName(equipmentInventory, EQUIPMENT_SLOT_NAME_BROOMSTICK).Amount > 0;

        public static bool IsBaitEquipped(EquipmentInventory equipmentInventory = null) =>
            GetEquipmentInfoBySlotName(equipmentInventory, EQUIPMENT_SLOT_NAME_BAIT).Amount > 0;


        /// <summary>
        /// Returns false for an empty slot name or when no equipment inventory can be found.
        /// Otherwise it returns TryUnequip's result, which moves the slot's item into destination.
        /// </summary>
        private static bool TryUnequipBySlotName(EquipmentInventory equipmentInventory,
            string slotName, ItemCollection destination)
        {
            if (string.IsNullOrEmpty(slotName)) return false;
            if (!equipmentInventory)
                equipmentInventory = PlayerEquipment;

            return equipmentInventory && equipmentInventory.TryUnequip(slotName, destination);
        }

        public static bool TryUnequipBroomstick(EquipmentInventory equipmentInventory, ItemCollection destination) =>
            TryUnequipBySlotName(equipmentInventory, EQUIPMENT_SLOT_NAME_BROOMSTICK, destination);

        public static bool TryUnequipBait(EquipmentInventory equipmentInventory, ItemCollection destination) =>
            TryUnequipBySlotName(equipmentInventory, EQUIPMENT_SLOT_NAME_BAIT, destination);

        /// <summary>
        /// Cached player inventory, resolved like the equipment cache: null outside play mode,
        /// re-looked-up while missing.
        /// </summary>
        private static Inventory _playerInventory;

        public static Inventory PlayerInventory
        {
            get
            {
                if (!Application.isPlaying)
                    return null;

                if (!_playerInventory)
                    if (InventorySystemManager.InventoryIdentifierRegister.TryGetValue(INVENTORY_ID_PLAYER, out var inventory))
                        _playerInventory = inventory.Inventory;

                return _playerInventory;
            }
        }

        public const int INVENTORY_ID_PLAYER = 1;

        /// <summary>
        /// Prefix for the Messager event sent on add. For example, an item named "Apple" sends
        /// "Add_Apple".
        /// </summary>
        private const string EVENT_PREFIX_ADD_ITEM = "Add_";

        /// <summary>
        /// Loops AddItemInternal until nothing remains or a pass adds nothing, and returns how many
        /// were added. Example: 25 requested, the collection takes 10 per pass and then none: 25 →
        /// 15 → 5 → 5 stops, returning 20.
        /// </summary>
        private static int AddItemRecursively(
            ItemCollection itemCollection, ItemInfo itemInfo, ItemStack initialStack = null)
        {
            // Only the item and amount are copied, so the input's stack and collection do not
            // steer later passes.
            var leftItemInfo = new ItemInfo(itemInfo.ItemAmount);

            while (leftItemInfo.Amount > 0)
            {
                var count = leftItemInfo.Amount;

                leftItemInfo = AddItemInternal(itemCollection, leftItemInfo, initialStack);
                // The caller's stack applies to the first pass only; later passes let the
                // collection choose the stack.
                initialStack = null;

                // The no-progress check ends the loop when the collection is full, which would
                // otherwise spin forever.
                if (count == leftItemInfo.Amount)
                    break;
            }

            return itemInfo.Amount - leftItemInfo.Amount;
        }

        public static int AddItem(ItemCollection itemCollection, ItemInfo itemInfo)
        {
            return AddItem(itemCollection, itemInfo, null);
        }

        public static int AddItem(ItemCollection itemCollection, ItemInfo itemInfo, ItemStack initialStack)
        {
            return AddItemRecursively(itemCollection, itemInfo, initialStack);
        }

        public enum NotificationType
        {
            None,
            Default,
            Default_NoKeyGuide,
            Storage,
            Storage_NoKeyGuide
        }

        /// <summary>
        /// A null inventory falls back to the player's. With a target collection only that
        /// collection is filled; otherwise collections are filled in their listed order, each asked
        /// for what is still missing. Notifications, the message and recipe registration happen
        /// only when something was added to the player inventory.
        /// </summary>
        public static int AddItem(Inventory inventory, ItemInfo itemInfo, ItemCollection targetItemCollection = null,
            NotificationType notification = NotificationType.None, bool sendMessage = false, bool registerRawRecipe = true)
        {
            inventory = inventory ? inventory : PlayerInventory;

            var total = 0;
            if (targetItemCollection is not null)
                total += AddItemRecursively(targetItemCollection, itemInfo);
            else
            {
                foreach (var itemCollection in inventory.ItemCollectionsReadOnly)
                {
                    // Each collection is asked only for the remainder. For example, 30 requested:
                    // if the first collection takes 18, the next is asked for 12.
                    total += AddItemRecursively(itemCollection, new ItemInfo(itemInfo, itemInfo.Amount - total));

                    if (total >= itemInfo.Amount)
                        break;
                }
            }

            if (total > 0 && inventory == PlayerInventory)
            {
                if (notification != NotificationType.None)
                {
                    var itemName = InventoryPredefinedRule.Default.GetItemName(itemInfo.Item);
                    // Uses the amount actually added, not the amount requested, so adding 3 of 5
                    // shows "name x 3".
                    itemName = total > 1 ? $"{itemName} x {total}" : itemName;

                    IAcquireMessageFormat data;
                    var rule = InventoryPredefinedRule.Default;
                    // Storage variants build the storage message format. NoKeyGuide variants pass
                    // false instead of true as the last constructor argument.
                    data = notification switch
                    {
                        NotificationType.Default => new AcquireMessageFormat(rule.GetItemIcon(itemInfo.Item), itemName, true),
                        NotificationType.Default_NoKeyGuide => new AcquireMessageFormat(
                            rule.GetItemIcon(itemInfo.Item), itemName, false),
                        NotificationType.Storage => new AcquireStorageMessageFormat(rule.GetItemIcon(itemInfo.Item),
                            itemName, true),
                        NotificationType.Storage_NoKeyGuide => new AcquireStorageMessageFormat(
                            rule.GetItemIcon(itemInfo.Item), itemName, false)
                    };
                    NotificationCenter.Notify<IAcquireMessageFormat>(NotificationPath.AcquirementItemMessage, Priority.High, data);
                }

                if (sendMessage)
                {
                    GameplayIngredients.Messager.Send(EVENT_PREFIX_ADD_ITEM + itemInfo.Item.name);
                }

                if (registerRawRecipe)
                {
                    // PredictAddItem passes false here, so trial adds into its scratch collection
                    // register no recipe.
                    RecipeManager.Instance.Register(itemInfo.Item.ItemDefinition);
                }
            }

            // Logs both the requested amount and the amount actually added, whatever inventory was
            // used.
            Debug.Log($"[아이템] '{inventory.gameObject.name}'에 {itemInfo.Item?.name} × {itemInfo.Amount} 추가 시도." +
                      $" <b>{total}</b>개 추가됨.");

            return total;
        }

        /// <summary>
        /// When the failsafe asks to cancel on failure, capacity is checked first, and if less than
        /// the full amount fits, nothing is added. The failsafe, when present, is always run with
        /// the added count, which is 0 when cancelled. Recipe registration is always on for this
        /// path.
        /// </summary>
        public static void AddItemWithFailsafe(Inventory inventory, ItemInfo itemInfo,
            IAddItemFailsafe addItemFailsafe, ItemCollection targetItemCollection = null,
            NotificationType notification = NotificationType.None, bool sendMessage = false)
        {
            inventory = inventory ? inventory : PlayerInventory;

            var cancel = false;
            if (addItemFailsafe != null && addItemFailsafe.CancelAddItemIfFailed)
                cancel = CanAddItem(inventory, itemInfo, targetItemCollection) < itemInfo.Amount;

            var added = 0;
            if (!cancel)
                added = AddItem(inventory, itemInfo, targetItemCollection, notification, sendMessage, true);

            addItemFailsafe?.Execute(inventory, itemInfo, added, notification, sendMessage);
        }

        /// <summary>
        /// Mirrors AddItemRecursively for removal. Each pass removes what RemoveItemCondition
        /// allows, and the loop ends at zero or when a pass removes nothing. The return value is
        /// the count actually removed.
        /// </summary>
        private static int RemoveItemRecursively(ItemCollection itemCollection, ItemInfo itemInfo)
        {
            ItemInfo RemoveItemInternal(ItemCollection collection, ItemInfo info)
            {
                var condition = collection.RemoveItemCondition(info);

                if (condition is not null)
                {
                    collection.RemoveItem(condition.Value);
                    return new ItemInfo(condition.Value, info.Amount - condition.Value.Amount);
                }

                return info;
            }

            // Keeps the collection and stack so the removal condition can target the caller's
            // specific stack.
            var leftItemInfo = new ItemInfo(itemInfo.ItemAmount, itemCollection, itemInfo.ItemStack);

            while (leftItemInfo.Amount > 0)
            {
                var count = leftItemInfo.Amount;

                leftItemInfo = RemoveItemInternal(itemCollection, leftItemInfo);

                if (count == leftItemInfo.Amount)
                    break;
            }

            return itemInfo.Amount - leftItemInfo.Amount;
        }

        /// <summary>
        /// Collections are drained in reverse listing order, the opposite of the order adds fill
        /// them. The removed count is only logged, not returned, so callers cannot see a shortfall.
        /// </summary>
        public static void RemoveItem(Inventory inventory, ItemInfo itemInfo, ItemCollection targetItemCollection = null)
        {
            inventory = inventory ? inventory : PlayerInventory;

            int total = 0;

            if (targetItemCollection is not null)
                total += RemoveItemRecursively(targetItemCollection,
                    new ItemInfo(itemInfo.ItemAmount, targetItemCollection, itemInfo.ItemStack));
            else
            {
                foreach (var itemCollection in inventory.ItemCollectionsReadOnly.Reverse())
                {
                    total += RemoveItemRecursively(itemCollection,
                        new ItemInfo(new ItemAmount(itemInfo.Item, itemInfo.Amount - total), itemCollection,
                            itemInfo.ItemStack));

                    if (total >= itemInfo.Amount)
                        break;
                }
            }

            Debug.Log($"[아이템] '{inventory.gameObject.name}'에 {itemInfo.Item.name} {itemInfo.Amount}개 제거 시도." +
                      $" <b>{total}</b>개 제거됨.");
        }

        /// <summary>
        /// 특정 인벤토리에 주어진 아이템 정보를 추가할 수 있으면 어느 정도 개수 만큼 추가할 수 있는 지 알려줍니다.
        /// 즉, localAmount 보다 작은 수가 나오면 추가가 불가능하다는 의미입니다.
        /// </summary>
        /// <param name="inventory"></param>
        /// <param name="itemInfo"></param>
        /// <param name="targetItemCollection"></param>
        /// <returns></returns>
        public static int CanAddItem(Inventory inventory, ItemInfo itemInfo, ItemCollection targetItemCollection = null)
        {
            // Sums per-collection counts and stops once the sum reaches the requested amount. The
            // sum is not clamped: for 10 requested, counts of 6 then 10 give 16. Callers therefore
            // compare with less-than.
            inventory = inventory ? inventory : PlayerInventory;

            var total = 0;
            if (targetItemCollection is not null)
                total += CalculateCount(targetItemCollection, itemInfo);
            else
            {
                foreach (var itemCollection in inventory.ItemCollectionsReadOnly)
                {
                    total += CalculateCount(itemCollection, itemInfo);

                    if (total >= itemInfo.Amount)
                        break;
                }
            }

            return total;
        }

        /// <summary>
        /// 특정 아이템 컬렉션에 주어진 아이템 정보를 추가할 수 있으면 어느 정도 개수 만큼 추가할 수 있는 지 알려줍니다.
        /// 즉, localAmount 보다 작은 수가 나오면 추가가 불가능하다는 의미입니다.
        /// </summary>
        /// <param name="itemInfo"></param>
        /// <param name="targetItemCollection"></param>
        /// <returns></returns>
        public static int CanAddItem(ItemInfo itemInfo, ItemCollection targetItemCollection)
            => CalculateCount(targetItemCollection, itemInfo);

        /// <summary>
        /// One scratch collection shared by every PredictAddItem call. Each call overwrites its
        /// contents in SetUp, so it holds only the latest prediction.
        /// </summary>
        private static readonly FixedSizeItemCollection _itemCollectionForPrediction =
            new FixedSizeItemCollection();

        /// <summary>
        /// 추가 이전에 특정 컬렉션에 모든 아이템을 추가할 수 있는지 확인하는 도구입니다.
        /// </summary>
        /// <param name="itemCollection"></param>
        /// <param name="removeItems"></param>
        /// <param name="addItems"></param>
        /// <returns></returns>
        public static bool PredictAddItem(FixedSizeItemCollection itemCollection,
            ItemInfo[] removeItems, ItemInfo[] addItems)
        {
            // Copies the inventory link, stack count and stacks into the scratch collection, so
            // trial removals and adds never touch the real collection.
            void SetUp()
            {
                _itemCollectionForPrediction.Initialize(itemCollection.Inventory);
                _itemCollectionForPrediction.SetNumberOfStacks(itemCollection.NumberOfStacks);
                _itemCollectionForPrediction.CopyItemStacks(itemCollection);
            }

            SetUp();

            if (removeItems is not null)
                foreach (var remove in removeItems)
                {
                    // Because the scratch copy keeps the real collection's layout, a stack index
                    // found in the real collection removes from the matching slot. When the stack
                    // is not found, removal is by item alone.
                    var index = itemCollection.ItemStackToIndex(remove.ItemStack);

                    if (index >= 0)
                        _itemCollectionForPrediction.RemoveItem(remove, index);
                    else
                        _itemCollectionForPrediction.RemoveItem(remove);
                }

            if (addItems is not null)
                foreach (var add in addItems)
                {
                    // Adds accumulate in the scratch collection, so every item must fit alongside
                    // the ones before it. The first item that falls short returns false. Trial
                    // adds only log: no notification, no message, no recipe registration.
                    if (AddItem(null, add, _itemCollectionForPrediction, NotificationType.None, false, false) < add.Amount)
                        return false;
                }

            return true;
        }

        /// <summary>
        /// With a target collection only that one is counted; otherwise the amounts of every
        /// collection in the inventory are summed.
        /// </summary>
        public static int GetItemCount(Inventory inventory, ItemDefinition itemDefinition, ItemCollection targetItemCollection = null)
        {
            inventory = inventory ? inventory : PlayerInventory;

            var total = 0;

            if (targetItemCollection is not null)
                total = targetItemCollection.GetItemAmount(itemDefinition, false, false);
            else
                foreach (var itemCollection in inventory.ItemCollectionsReadOnly)
                    total += itemCollection.GetItemAmount(itemDefinition, false, false);

            return total;
        }

        /// <summary>
        /// Resolves the definition by name and counts as the overload above does.
        /// </summary>
        public static int GetItemCount(Inventory inventory, string itemName, ItemCollection targetItemCollection = null)
            => GetItemCount(inventory, InventorySystemManager.GetItemDefinition(itemName), targetItemCollection);

        public static int GetItemCount(Inventory inventory, ItemCategory itemCategory,
            ItemCollection targetItemCollection = null)
        {
            inventory = inventory ? inventory : PlayerInventory;

            var total = 0;

            if (targetItemCollection is not null)
                total = targetItemCollection.GetItemAmount(itemCategory, false, false);
            else
                foreach (var itemCollection in inventory.ItemCollectionsReadOnly)
                    total += itemCollection.GetItemAmount(itemCategory, false, false);

            return total;
        }

        /// <summary>
        /// Asks the collection how much of the item it accepts in one step, then adds exactly that.
        /// It uses targetStack when given, else the stack the collection proposed. It returns the
        /// remainder with only the item kept. When the collection accepts nothing, the input comes
        /// back unchanged, which callers read as no progress.
        /// </summary>
        internal static ItemInfo AddItemInternal(ItemCollection itemCollection, ItemInfo itemInfo, ItemStack targetStack = null)
        {
            if (itemCollection.CanAddItem(itemInfo) is { } canAdd)
            {
                if (targetStack is null)
                    targetStack = canAdd.ItemStack;

                itemCollection.AddItem(new ItemInfo(canAdd.ItemAmount), targetStack);

                return new ItemInfo(new ItemAmount(itemInfo.Item, itemInfo.Amount - canAdd.Amount));
            }

            return itemInfo;
        }

        public static bool GiveAllItems(ItemCollection giver, ItemCollection receiver, NotificationType notification = NotificationType.Default)
        {
            // The pooled buffer goes back to the pool right after ToArray copies its items into a
            // new array.
            var tempInfoList = GenericObjectPool.Get<ItemInfo[]>();

            var receiverItemInfoList = giver.GetAllItemInfos(ref tempInfoList).ToArray();

            GenericObjectPool.Return(tempInfoList);

            // 잘못된 이득을 보지 않도록 모든 공간 확인.
            foreach (var itemInfo in receiverItemInfoList)
                if (itemInfo.Item is not null)
                    if (CanAddItem(null, itemInfo, receiver) < itemInfo.Amount)
                        return false;

            // Items that did not all fit together stay with the giver, and false is returned.
            var isAllGiven = true;
            // The first loop checks each item against the receiver separately. Each move then adds
            // to the receiver and removes exactly the added count from the giver, keeping the
            // original stack. An item only partly added stays partly with the giver, and the
            // result becomes false.
            foreach (var itemInfo in receiverItemInfoList)
                if (itemInfo.Item is not null)
                {
                    var added = AddItem(null, new ItemInfo(itemInfo.ItemAmount), receiver, notification);

                    // 혹시 모르니 Stack 정보도 넘김
                    RemoveItem(null, new ItemInfo(itemInfo, added), giver);
                    isAllGiven &= added == itemInfo.Amount;
                }

            return isAllGiven;
        }

        /// <summary>
        /// True as soon as any stack holds no item; a collection with every stack occupied returns
        /// false.
        /// </summary>
        public static bool HasEmptyStack(ItemCollection itemCollection)
        {
            foreach (var stack in itemCollection.GetAllItemStacks())
                if (stack.Item is null)
                    return true;

            return false;
        }
    }
}
