/*
 * Exposes game systems to Dialogue System Lua scripts. On Awake, every method that
 * LuaUtility.FindAllLuaFunction returns is registered with Lua under its key, and OnDestroy
 * unregisters those same keys, so the list filled in Awake is the state that ties the two
 * together. The [LuaMethod] members are thin adapters: they take Lua's strings and numbers,
 * truncating float or double values to int, and pass them to the time, tool, vehicle, FSM,
 * keyword, inventory, currency, localization and save systems. Actor-specific FSM calls find a
 * GameObject named "StoryData_" plus the actor name and reach its FSMOwner through a
 * DialogueActorGraphOwnerBridge. Item removal searches the player inventory, then cached storage
 * boxes, then storage boxes held only in save data, keeping a list of storage keys already
 * visited.
 */
using GameplayIngredients;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Core.Managers;
using Opsive.UltimateInventorySystem.SaveSystem;
using Opsive.UltimateInventorySystem.Storage;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using TalviNex.Time;
using TalviNex.Utility;
using TalviNex.VisualControl;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Utility = TalviNex.Utility.Utility;
using Debug = UnityEngine.Debug;
using TalviNex.Core.ContentDatabase;
using NodeCanvas.StateMachines;
using NodeCanvas.Framework;
using TalviNex.NodeCanvas;

namespace TalviNex
{
    /// <summary>
    /// The -1000 execution order makes this Awake run ahead of scripts with the default order, so
    /// the Lua functions are registered before those scripts' Awake methods run.
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class CustomDialogueLuaFunctions : MonoBehaviour
    {
        /// <summary>
        /// Each entry pairs a Lua-facing name and description with the method to bind; it is kept
        /// so OnDestroy can unregister exactly the names that Awake registered.
        /// </summary>
        List<(string key, string description, System.Reflection.MethodInfo value)> _methodInfoList = new();

        private void Awake()
        {
            _methodInfoList = LuaUtility.FindAllLuaFunction(false);
            string logText = "";
            foreach (var methodInfo in _methodInfoList)
            {
                // Each method is bound with this component as its target instance, and the key is
                // the name that Lua scripts call.
                Lua.RegisterFunction(methodInfo.key, this, methodInfo.value);
                // Names are collected into one string so that all registrations appear as a single
                // log entry instead of one per function.
                logText += $"Registered - {methodInfo.key}\n";
            }
            Debug.Log(logText);
        }

        private void OnDestroy()
        {
            foreach (var methodInfo in _methodInfoList)
            {
                // Only names from the list filled in Awake are removed; functions registered
                // elsewhere are left in place.
                Lua.UnregisterFunction(methodInfo.key);
            }
        }
#region CustomDialogueLuaFunctions

        [LuaMethod()]
        public bool IsStateContainsTag(string actor, string tag)
        {
            try
            {
                // Any missing link in this chain ends in a NullReferenceException that is caught
                // below: no GameObject named StoryData_<actor>, no bridge component, or a graph
                // owner that is not an FSMOwner, where the as cast gives null.
                FSMOwner fsmOwner = GameObject.Find("StoryData_" + actor).GetComponent<DialogueActorGraphOwnerBridge>().GraphOwner as FSMOwner;
                // A match on the blackboard variable _currentConversationTag wins first; the FSM's
                // state tags are consulted only when that variable is unset, null or different.
                if (fsmOwner.TryGetVariableValue<string>("_currentConversationTag", out var currentTag) &&
                    currentTag != null && currentTag.Equals(tag))
                {

                    return true;
                }
                else
                {
                    return fsmOwner.IsStateContainsTag(tag, true);
                }
            }
            catch (NullReferenceException e)
            {
                // The warning shows only the first stack frame of the exception, pointing at the
                // call that hit null; the caller then gets false, the same result as an absent
                // tag.
                Debug.LogWarning("[대화_FSM 태그 찾기 실패] StoryData를 찾지 못하였거나 FSMOwner가 존재하지 않을 수 있습니다. \n" +
                    $"실패 원인: {new StackTrace(e, true).GetFrame(0)}");
                return false;
            }
        }

        #region Time

        [LuaMethod("CurrentTime")]
        public GameDateTime GetCurrentTime()
        {
            return TimeManager.CurrentTime;
        }

        [LuaMethod("CurrentLetterTime")]
        public string GetCurrentLetterTime()
        {
            // Lua receives the Id string of the current letter time, not the object itself.
            return TimeManager.CurrentLetterTime.Id;
        }

        #endregion Time

        [LuaMethod]
        public bool IsChildActiveSelf(string name)
        {
            // Finds the named object among all GameObjects and reports the activeSelf flag of its
            // first child; an object with no children makes GetChild(0) throw.
            return Utility.Utility.FindFromAllGameObjects(name).transform.GetChild(0).gameObject.activeSelf;
        }

        [LuaMethod]
        public void NotifyEvent(string eventName)
        {
            EventTriggerManager.Notify(eventName);
        }

        #region Plyaer

        [LuaMethod]
        public void SetToolAvailable(string typeString, bool value)
        {
            // The true argument lets GetComponentInChildren find the ToolController even on an
            // inactive child.
            var toolController = PlayerCharacterFinder.GameObject.GetComponentInChildren<ToolController>(true);
            // typeString must match a Tool.Type member name exactly, because this overload of
            // Enum.TryParse is case-sensitive; a numeric string also parses, as that underlying
            // value.
            if (Enum.TryParse(typeString, out Tool.Type type))
            {
                if (value) toolController.SetAvailableTool(type);
                else toolController.SetUnavailableTool(type);
            }
            else
            {
                Debug.LogWarning($"'{typeString}'은 잘못된 도구 타입입니다.");
            }
        }

        [LuaMethod]
        public bool IsAvailableTool(string typeString)
        {
            var toolController = PlayerCharacterFinder.GameObject.GetComponentInChildren<ToolController>(true);
            if (Enum.TryParse(typeString, out Tool.Type type))
            {
                return toolController.IsAvailableTool(type);
            }
            else
            {
                Debug.LogWarning($"'{typeString}'은 잘못된 도구 타입입니다.");
                // An unknown type name is reported as unavailable, after a warning.
                return false;
            }
        }
        [LuaMethod]
        private void SetForceBanVehicleMount(bool isBanned)
        {
            PlayerVehicleForceBanController.SetForceBanVehicleMount(isBanned);
        }

        [LuaMethod]
        public void SendMessage(string message)
        {
            Messager.Send(message);
        }

        [LuaMethod]
        public void SendEventForFSM(string eventName)
        {
            // currentConversant is null unless the conversation has a conversant transform, which
            // is the case the warning below describes.
            Transform transform = DialogueManager.currentConversant;
            if (transform != null)
            {
                // The FSMOwner must be on the conversant transform itself, because TryGetComponent
                // does not search children or parents.
                if (transform.TryGetComponent<FSMOwner>(out var fsmOwner))
                {
                    fsmOwner.SendEvent(eventName);
                }
                else
                {
                    Debug.LogWarning($"[FSM] '{transform}'에 {nameof(FSMOwner)}가 없습니다!", transform);
                }
            }
            else
            {
                Debug.LogWarning($"[FSM] {nameof(StartConversationAction)}의 {nameof(StartConversationAction.StartConversationWithTarget)} 함수를 통해 대화를 실행한 경우에만 사용할 수 있습니다.");
            }
        }

        #endregion Plyaer

        #region PauseController

        [LuaMethod]
        bool IsGameTimePaused() => PauseController.IsGameTimePaused;

        [LuaMethod]
        bool IsUnityTimePaused() => PauseController.IsUnityTimePaused;

        [LuaMethod]
        bool IsInputPaused() => PauseController.IsInputPaused;
        #endregion PauseController
        #region Vehicle

        [LuaMethod]
        public void BroomstickRideEnd()
        {
            VehicleDriver vehicleDriver = PlayerCharacterFinder.GameObject.GetComponentInChildren<VehicleDriver>(true);
            // When the player has no VehicleDriver, this logs an error and returns instead of
            // throwing.
            if (vehicleDriver == null) { Debug.LogError("[도구] 플레이어에게 'VehicleDriver' 컴포넌트가 없습니다."); return; }
            vehicleDriver.RequestDismount(true);
        }

        #endregion Vehicle

        #region Dream

        [LuaMethod]
        public void ChangeTodayDream(string dreamAnimationName)
        {
            // FindObjectOfType returns the first active DreamAnimationPlayer it finds; with none
            // in the scene, the assignment throws a NullReferenceException.
            FindObjectOfType<DreamAnimationPlayer>().SpecialAnimationName = dreamAnimationName;
        }

        #endregion Dream

        #region NodeCanvas

        /// <summary>
        /// Sends an event with no payload to the FSM on the actor's StoryData object; a missing
        /// object, bridge or FSMOwner is logged as a warning and otherwise ignored, so the Lua
        /// caller never gets an exception.
        /// </summary>
        private void NotifyGraphEvent(string actor, string eventName)
        {
            try
            {
                (GameObject.Find("StoryData_" + actor).GetComponent<DialogueActorGraphOwnerBridge>().GraphOwner as FSMOwner).SendEvent(eventName);
            }
            catch (NullReferenceException e)
            {
                Debug.LogWarning("[대화_FSM 찾기 실패] StoryData를 찾지 못하였거나 FSMOwner가 존재하지 않을 수 있습니다. \n" +
                          $"실패 원인: {new StackTrace(e, true).GetFrame(0)}");
            }
        }

        /// <summary>
        /// Uses the same lookup as the overload above, but the event carries a payload and names
        /// this component as its sender.
        /// </summary>
        private void NotifyGraphEvent<T>(string actor, string eventName, T value)
        {
            try
            {
                (GameObject.Find("StoryData_" + actor).GetComponent<DialogueActorGraphOwnerBridge>().GraphOwner as FSMOwner).SendEvent(eventName, value, this);
            }
            catch (NullReferenceException e)
            {
                Debug.LogWarning("[대화_FSM 찾기 실패] StoryData를 찾지 못하였거나 FSMOwner가 존재하지 않을 수 있습니다. \n" +
                          $"실패 원인: {new StackTrace(e, true).GetFrame(0)}");
            }
        }

        [LuaMethod]
        public void NotifyCinematicHasBegun(string actor)
        {
            NotifyGraphEvent(actor, "OnCinematicStart");
        }

        [LuaMethod]
        public void NotifyCinematicHasEnded(string actor)
        {
            NotifyGraphEvent(actor, "OnCinematicEnd");
        }

        [LuaMethod]
        public void NotifyQuestHasComplete(string actor, string completeData)
        {
            // completeData is forwarded as the string payload of the OnQuestCompleted event.
            NotifyGraphEvent(actor, "OnQuestCompleted", completeData);
        }

        #endregion NodeCanvas

        #region Keyword

        [LuaMethod]
        public void GiveKeyword(string keywordName)
        {
            // KeywordManager is fetched through Manager.Get on every call instead of being cached.
            Manager.Get<KeywordManager>().Acquire(keywordName);
        }

        [LuaMethod]
        public void RemoveKeyword(string keywordName)
        {
            Manager.Get<KeywordManager>().Unacquire(keywordName);
        }

        #endregion Keyword

        #region Item And Money

        #region Slot
        /// <summary>
        /// Lua passes count as a float, and the cast truncates toward zero: 2.7 adds 2 stacks and
        /// -1.5 removes 1.
        /// </summary>
        [LuaMethod("AddInventorySlotSize")]
        public static void AddSlotSizeForLua(float count)
        {
            var inventory = InventoryUtility.PlayerInventory;
            // Works only when the player's main collection is a FixedSizeItemCollection; any other
            // collection type, or a missing inventory, is logged and ignored.
            if (!inventory || inventory.MainItemCollection is not FixedSizeItemCollection collection)
            {
                Debug.LogError($"[{nameof(CustomDialogueLuaFunctions)}.{nameof(AddSlotSizeForLua)}] 플레이어 인벤토리를 찾을 수 없습니다.");
                return;
            }
            collection.SetNumberOfStacks(collection.NumberOfStacks + (int)count);
        }

        [LuaMethod("GetInventorySlotSize")]
        public static int GetSlotSizeForLua()
        {
            var inventory = InventoryUtility.PlayerInventory;
            if (!inventory || inventory.MainItemCollection is not FixedSizeItemCollection collection)
            {
                Debug.LogError($"[{nameof(CustomDialogueLuaFunctions)}.{nameof(GetSlotSizeForLua)}] 플레이어 인벤토리를 찾을 수 없습니다.");
                // A collection that is valid but sized zero would also return 0, so callers cannot
                // tell that case apart from this failure.
                return 0;
            }
            return collection.NumberOfStacks;
        }

        [LuaMethod]
        public static int GetRemainInventorySlotSize()
        {
            var inventory = InventoryUtility.PlayerInventory;
            if (!inventory || inventory.MainItemCollection is not FixedSizeItemCollection collection)
            {
                Debug.LogError($"[{nameof(CustomDialogueLuaFunctions)}.{nameof(GetRemainInventorySlotSize)}] 플레이어 인벤토리를 찾을 수 없습니다.");
                return 0;
            }
            // Counts the stacks whose Item is null, that is, the empty slots: 20 stacks with 12
            // occupied gives 8.
            return collection.GetAllItemStacks().Count(stack => stack.Item == null);
        }

        #endregion Slot

        #region CreateItem
        [LuaMethod]
        public static bool CanGiveItem(string itemName, float amount)
        {
            // True when the value CanAddItem returns for this item is at least the truncated
            // amount, so asking for 2.5 checks 2.
            return (int)amount <= InventoryUtility.CanAddItem(null, new ItemInfo(itemName, (int)amount));
        }

        [LuaMethod]
        static void GiveItemOrGoToStorageOnFail(string itemName, float amount, string storageId)
        {
            // If adding the item fails, the failsafe sends it to the storage box identified by
            // storageId.
            InventoryUtility.AddItemWithFailsafe(null,
                new ItemInfo(itemName, (int)amount),
                new AddItemFailsafeSendStorageBox(storageId));
        }
        #endregion CreateItem

        #region DropItem
        /// <summary>
        /// Removes up to amount of the item in three stages and stops at the first stage that
        /// brings the remainder to zero or below: the player inventory, the cached storage boxes,
        /// then storage boxes that exist only in save data. checkedInventoryID holds the save keys
        /// already searched, so a box loaded in the scene is not debited a second time from its
        /// saved copy.
        /// </summary>
        [LuaMethod]
        static void RemoveItemFromStorageBox(string itemName, float amount)
        {
            var checkedInventoryID = new List<string>();
            // All stages share this remainder through ref, and each stage lowers it.
            int currentAmount = (int)amount;
            if (RemoveItemFromPlayerInventory(itemName, ref currentAmount, ref checkedInventoryID))
            {
                return;
            }
            var cachedItemStorageBoxes = ItemStorageBoxCache.GetAllItemStorage();
            if (RemoveItemFromCachedStorage(cachedItemStorageBoxes, itemName, ref currentAmount, ref checkedInventoryID))
            {
                return;
            }
            RemoveItemFromSavedStorage(itemName, ref currentAmount, ref checkedInventoryID);
        }


        static bool RemoveItemFromPlayerInventory(string itemName, ref int currentAmount, ref List<string> checkedInventoryID)
        {
            // The remainder drops by the count held: holding 3 of 5 leaves 2 for the later stages,
            // and holding 8 of 5 leaves -3, which ends the search.
            RemoveItemIfStorageContainsItem(InventoryUtility.PlayerInventory, itemName, ref currentAmount);
            if (currentAmount <= 0)
            {
                return true;
            }
            // The player inventory is marked as visited using the same "<id>_ItemStorageBoxData"
            // key shape as the save keys, so the saved-data stage skips it.
            checkedInventoryID.Add(InventoryUtility.PlayerInventory.GetInstanceID().ToString() + "_ItemStorageBoxData");
            return false;
        }

        static bool RemoveItemFromCachedStorage(
            IEnumerable<ItemStorageBox> cachedItemStorageBoxes,
            string itemName,
            ref int currentAmount,
            ref List<string> checkedInventoryID)
        {
            foreach (var itemStorageBox in cachedItemStorageBoxes)
            {
                string saveKey;
                // Dynamic boxes are keyed by their prop instance ID plus the save suffix and
                // static boxes by StorageID; these are the keys the saved-data stage compares
                // against.
                if (itemStorageBox.IsDynamic)
                    saveKey = itemStorageBox.PropInstanceID + "_ItemStorageBoxData";
                else
                    saveKey = itemStorageBox.StorageID;
                // A box is marked as visited even when it holds none of the item.
                if (!checkedInventoryID.Contains(saveKey))
                {
                    checkedInventoryID.Add(saveKey);
                    RemoveItemIfStorageContainsItem(itemStorageBox.Inventory, itemName, ref currentAmount);
                    if (currentAmount <= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        static bool RemoveItemFromSavedStorage(
            string itemName,
            ref int currentAmount,
            ref List<string> checkedInventoryID)
        {
            var saveDataInfo = SaveSystemManager.GetCurrentSaveDataInfo();
            // Only save entries whose key contains "_ItemStorageBoxData" are treated as storage
            // boxes.
            foreach (var itemStorageBoxKey in Array.FindAll(saveDataInfo.Data.SaveDataKeys.ToArray(),
               x => x.Contains("_ItemStorageBoxData")))
            {
                // 이미 체크한 창고는 scip합니다.
                if (checkedInventoryID.Contains(itemStorageBoxKey))
                    continue;
                checkedInventoryID.Add(itemStorageBoxKey);
                saveDataInfo.Data.TryGetValue(itemStorageBoxKey, out var serializedData);
                // The as cast to a nullable struct gives null when the deserialized object is not
                // InventorySaveData, and the null check below then skips that entry.
                var saveData = serializedData.DeserializeFields() as ItemStorageBoxSaver.InventorySaveData?;
                if (saveData?.ItemIDAmountsPerCollection != null)
                {
                    // Each element is one collection's array of ID and amount pairs.
                    foreach (var itemIDDataInCollection in saveData.Value.ItemIDAmountsPerCollection)
                    {
                        int beforeAmount = currentAmount;
                        var itemData = InventorySystemManager.GetItemDefinition(itemName);
                        // RemoveItemInCollection edits the array elements in place; because arrays
                        // are reference types, the change is visible through the struct copy
                        // saveData.Value and is serialized below.
                        RemoveItemInCollection(itemIDDataInCollection, itemData.DefaultItem.ID, ref currentAmount);
                        Debug.Log($"[아이템] '{itemStorageBoxKey}'에 {itemName} {beforeAmount}개 제거 시도. <b>{beforeAmount - currentAmount}</b>개 제거됨.");
                        // The data is written back after every collection, not once per box, so
                        // the save reflects each partial removal even when the loop exits early.
                        var modifiedSaveData = Serialization.Serialize(saveData.Value);
                        SaveSystemManager.AddToSaveData(itemStorageBoxKey, modifiedSaveData);
                        if (currentAmount <= 0)
                        {
                            return true;
                        }
                    }

                }
            }
            return false;
        }
        static void RemoveItemIfStorageContainsItem(
            Inventory inventory, string itemName,
            ref int currentAmount)
        {
            int count = InventoryUtility.GetItemCount(inventory, itemName);
            if (count > 0)
            {
                // The removal request uses the whole remainder, while the remainder itself is
                // reduced by the count that was found.
                InventoryUtility.RemoveItem(inventory, new ItemInfo(itemName, currentAmount));
                currentAmount -= count;
            }
        }

        static void RemoveItemInCollection(
            IDAmountSaveData[] itemCollection,
            uint itemID,
            ref int amount)
        {
            // Picks the last entry with this ID and a positive amount; only that one entry changes
            // per call.
            int index = Array.FindLastIndex(itemCollection, 
                (IDAmountSaveData x) => x.ID == itemID && x.Amount > 0);
            if (index < 0) return;

            // A negative amount takes the whole entry. With an entry of 4: a request of 6 removes
            // 4 and leaves 2 still to remove, while a request of 3 removes 3 and the entry keeps
            // 1.
            int removeAmount = amount < 0 ?
                itemCollection[index].Amount : Mathf.Min(itemCollection[index].Amount, amount);
            
            itemCollection[index].Amount -= removeAmount;
            amount -= removeAmount;
            if (itemCollection[index].Amount <= 0)
            {
                // An emptied entry has its ID set to 0, so later searches no longer match it.
                itemCollection[index].ID = 0;
            }
        }
        #endregion DropItem

        #region StorageBox
        [LuaMethod]
        static int GetItemCount(string itemName)
        {
            return InventoryUtility.GetItemCount(null, itemName);
        }

        [LuaMethod]
        static int GetStorageItemCount(string storageId, string itemName)
        {
            return ItemStorageBoxCache.GetItemCount(storageId, InventorySystemManager.GetItemDefinition(itemName));
        }

        [LuaMethod]
        static int GetDisplayTableItemCategory(string storageId)
        {
            // Returns -1 when the box is not cached, when its first stack has no item, or when
            // that item has no DisplayableCategory attribute; otherwise it returns the category's
            // integer value. Only the first stack is inspected.
            if (ItemStorageBoxCache.TryGetValue(storageId, out var storageBox))
            {
                var item = storageBox.Inventory.MainItemCollection
                    .GetAllItemStacks().First()?.Item;
                if (item != null)
                {
                    if (item.TryGetAttributeValue("DisplayableCategory",
                        out DisplayableCategory category) )
                    {
                        return (int)category;
                    }
                }
            }
            return -1;
        }
        #endregion StorageBox
        #region Currency

        [LuaMethod]
        public void GiveItem(string itemName, float amount = 1)
        {
            // Items that cannot be added are handled by the drop failsafe.
            InventoryUtility.AddItemWithFailsafe(null, new ItemInfo(itemName, (int)amount), default(AddItemFailsafeDropItem));
        }

        [LuaMethod]
        public void RemoveItem(string itemName, float amount = -1)
        {
            // The amount is truncated; when omitted it defaults to -1, which is passed through
            // unchanged.
            InventoryUtility.RemoveItem(null, new ItemInfo(itemName, (int)amount));
        }

        [LuaMethod]
        public void GiveMoney(double money)
        {
            InventoryUtility.GiveMoney(money);
        }

        [LuaMethod]
        public void RemoveMoney(double money)
        {
            InventoryUtility.RemoveMoney(money);
        }
        [LuaMethod]
        public int GetMoney()
        {
            return InventoryUtility.GetMoney();
        }

        [LuaMethod]
        public void GiveWitchMoney(double witchMoney)
        {
            InventoryUtility.GiveWitchMoney(witchMoney);
        }

        [LuaMethod]
        public void RemoveWitchMoney(double witchMoney)
        {
            InventoryUtility.RemoveWitchMoney(witchMoney);
        }
        [LuaMethod]
        public void GiveRitoringMoney(double ritoringMoney)
        {
            InventoryUtility.GiveRitoringMoney(ritoringMoney);
        }

        [LuaMethod]
        public void RemoveRitoringMoney(double ritoringMoney)
        {
            InventoryUtility.RemoveRitoringMoney(ritoringMoney);
        }

        [LuaMethod]
        public int GetWitchMoney()
        {
            return InventoryUtility.GetWitchMoney();
        }
        [LuaMethod]
        public int GetRitoringMoney()
        {
            return InventoryUtility.GetRitoringMoney();
        }

        #endregion Currency

        #endregion Item And Money

        #region Localization

        [LuaMethod]
        public string GetLocalizedString(string table, string entry)
        {
            var localizedString = new LocalizedString(table, entry);
            string str = localizedString.GetLocalizedString();
            // A missing entry comes back as the NoTranslationFoundMessage text with {key} replaced
            // by the entry; that text is detected here and turned into an exception instead of
            // being returned.
            if (str.Equals(LocalizationSettings.StringDatabase.NoTranslationFoundMessage.Replace("{key}", entry)))
            {
                throw new ArgumentException($"'{table}/{entry}' 현지화 데이터를 찾지 못했습니다.");
            }
            return str;
        }

        [LuaMethod]
        public string GetTextTableString(string table, string key)
        {
            // WaitForCompletion blocks the calling frame until the Addressables load finishes.
            var textTable = Addressables.LoadAssetAsync<TextTable>(table).WaitForCompletion();
            if (textTable == null)
            {
                throw new ArgumentException($"'{table}'이 없습니다.");
            }
            // The text is taken in UILocalizationManager's current language.
            string str = textTable.GetFieldTextForLanguage(key, UILocalizationManager.instance.currentLanguage);
            // A lookup that returns the key itself is treated as a missing entry.
            if (str.Equals(key))
            {
                throw new ArgumentException($"'{table}'에 '{key}'가 없습니다.");
            }
            return str;
        }

        [LuaMethod]
        public string GetItemName(string itemDefinitionName)
        {
            if (!InventoryPredefinedRule.Default.TryGetItemName(itemDefinitionName, out var name))
            {
                Debug.LogError($"[CustomDialogueLuaFunctions] {itemDefinitionName}의 이름을 찾을 수 없습니다.");
                // Logs an error and returns an empty string rather than null.
                return string.Empty;
            }
            return name;
        }

        #endregion Localization

        #region Save

        [LuaMethod]
        public void SaveManually()
        {
            // A save path is requested from SaveFileNameCreator on every call, and the out result
            // of SaveSession is discarded.
            string saveFilePath = Save.Utility.SaveFileNameCreator.GetFullSaveFilePathAsNew();
            Manager.Get<CurrentGameSessionSaver>().SaveSession(saveFilePath, out var _);
        }

        [LuaMethod]
        public void RegisterSaveMethodOnConversationEnded()
        {
            // Delays the save until a conversation ends; registering twice before then adds the
            // handler twice, which gives two saves.
            DialogueManager.instance.conversationEnded += SaveManuallyOnConversationEnded;
        }

        private void SaveManuallyOnConversationEnded(Transform transform)
        {
            SaveManually();
            // The handler unsubscribes itself after it runs once, so each registration produces a
            // single save.
            DialogueManager.instance.conversationEnded -= SaveManuallyOnConversationEnded;
        }

        [LuaMethod]
        public void LoadLatestManualSaveFile()
        {
            // A load is attempted only when at least one save file exists, and it loads the file
            // that GetLatestSaveFile returns.
            if (Save.Utility.SaveFileGetter.GetAllSaveFiles().ToArray().Length != 0)
            {
                Manager.Get<SavedGameLoader>().LoadGame(out var _,
                new SavedDataSource(Save.Utility.SaveFileGetter.GetLatestSaveFile()));
            }
            else
            {
                Debug.LogError("[불러오기 실패] 세이브 파일이 존재하지 않습니다.");
            }
        }
        #endregion Save
        #region Set Time

        [LuaMethod]
        public void SetTime(double hour, double minute)
        {
            // Fractions are truncated, so 7.9 becomes 7; the visuals are refreshed immediately so
            // the scene matches the jump.
            TimeManager.SetCurrentHourAndMinute((int)hour, (int)minute);
            RuntimeVisualPresetApplier.Instance.ChangeVisualImmediately();
        }

        [LuaMethod]
        public void SetDateTime(double year, double month, double day, double hour, double minute)
        {
            // A negative argument keeps the current value for that field: SetDateTime(-1, -1, -1,
            // 18, 30) keeps today's date and sets the time to 18:30.
            if (year < 0) year = TimeManager.CurrentTime.Year;
            if (month < 0) month = TimeManager.CurrentTime.Month;
            if (day < 0) day = TimeManager.CurrentTime.Day;
            if (hour < 0) hour = TimeManager.CurrentTime.Hour;
            if (minute < 0) minute = TimeManager.CurrentTime.Minute;
            TimeManager.SetCurrentTime(new GameDateTime((int)year, (int)month, (int)day, (int)hour, (int)minute));
            RuntimeVisualPresetApplier.Instance.ChangeVisualImmediately();
        }

        [LuaMethod]
        public void AddTime(double hour, double minute, bool ignorePause)
        {
            // Returns without changing anything while game time is paused, unless ignorePause is
            // true.
            if (!ignorePause && PauseController.IsGameTimePaused)
            {
                return;
            }
            // Hour and minute are truncated and then added as a GameTime span.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime + new GameTime((int)hour, (int)minute));
            RuntimeVisualPresetApplier.Instance.ChangeVisualImmediately();
        }
        /// <summary>
        /// The getters return double because Lua numbers are doubles.
        /// </summary>
        [LuaMethod]
        public double GetYear() => TimeManager.CurrentTime.Year;
        [LuaMethod]
        public double GetMonth() => TimeManager.CurrentTime.Month;
        [LuaMethod]
        public double GetDay() => TimeManager.CurrentTime.Day;
        [LuaMethod]
        public double GetHour() => TimeManager.CurrentTime.Hour;
        [LuaMethod]
        public double GetMinute() => TimeManager.CurrentTime.Minute;
        /// <summary>
        /// The day-of-week enum is converted to its integer value before widening to double.
        /// </summary>
        [LuaMethod]
        public double GetDayOfWeek() => (int)TimeManager.CurrentTime.GetDayOfWeek();

        #endregion Set Time

        #endregion  CustomDialogueLuaFunctions
    }
}
