/*
 * A storage container whose inventory is split into fixed-size pages, with slot counts that grow
 * with an unlock level, and a static registry that finds containers by string ID. Awake registers
 * the box and finds the child Inventory, Start builds the pages, and SetUnlockLevel or
 * AddUnlockLevel later resizes them. The three Open overloads pause the game and open a UI with a
 * predicate built from the registered disable filters. The filters hide items that are not
 * storable, are blacklisted, or miss a non-empty whitelist. The static methods let other code and
 * Lua script calls reach a box through the registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core;
using TalviNex.GridBuildingSystem;
using TalviNex.UI.NewInventory.Contents;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TalviNex
{
     /// <summary>
     /// Awake and Start run after scripts with the default execution order of zero.
     /// </summary>
     [DefaultExecutionOrder(100)]
     public class ItemStorageBox : MonoBehaviour, IStorable
     {
          /// <summary>
          /// Upper bound on the number of pages, whatever the level settings would need.
          /// </summary>
          private const int ITEM_COLLECTION_COUNT_LIMIT = 4;
          /// <summary>
          /// Prepended to the unique ID, so a box whose reference ID is empty ends up with exactly
          /// this prefix, which Awake rejects.
          /// </summary>
          private const string UNIQUE_ID_STORAGE_ID_PREFIX = "storage_uid_";
          [SerializeField][HideIf("_useUniqueID")] private string _storageID = string.Empty;
          [SerializeField] private bool _useUniqueID = false;
          [SerializeField][ShowIf("_useUniqueID")] private UniqueIDReference _uniqueIDReference = null;
          [SerializeField] private bool _isDynamic = false;
          [SerializeField][ShowIf("_isDynamic")] private PropObject _propObject = null;
          /// <summary>
          /// Slot count of one page: once a page holds this many, unlocked slots spill into the
          /// next page.
          /// </summary>
          [SerializeField][Label("한 페이지 당 최대 아이템 슬롯 개수")] private int _itemCollectionSlotCountLimit = 24;
          [SerializeField] private int _maxUnlockLevel = 9;
          [SerializeField] private int _startUnlockLevel = 1;
          [SerializeField] private int _slotCountUnlockedPerLevel = 8;
          [SerializeField] private ItemCategory[] _blacklistCategories = null;
          private ItemCategory[] _runtimeInitializedBlackListCategories = null;
          [FormerlySerializedAs("_usableCategories")][SerializeField] private ItemCategory[] _whitelistCategories = null;
          private ItemCategory[] _runtimeInitializedWhiteListCategories = null;
          [SerializeField] private ItemDefinition[] _blacklistItemDefinitions = null;
          private ItemDefinition[] _runtimeInitializedBlackListItemDefinitions = null;
          [SerializeField] private ItemDefinition[] _whitelistItemDefinitions = null;
          private ItemDefinition[] _runtimeInitializedWhiteListItemDefinitions = null;
          [SerializeField] private UnityEvent _onOpen;
          [SerializeField] private UnityEvent _onPutIn;
          [SerializeField] private UnityEvent _onPutOut;
          [SerializeField] private UnityEvent _onClose;
          private Inventory _inventory = null;
          /// <summary>
          /// Each filter returns true for an item that must be unavailable, and one true result
          /// from any filter is enough to disable the item.
          /// </summary>
          private readonly List<Func<Item, bool>> _disableFilters = new();
          /// <summary>
          /// Frame in which Open last went ahead, compared with Time.frameCount to drop repeated
          /// requests within one frame.
          /// </summary>
          private int _openRequestedFrames;
          private bool _isInitialized = false;

          /// <summary>
          /// Starts at -1, meaning no level has been set yet; Initialize then applies the start
          /// level.
          /// </summary>
          [field: NonSerialized] public int UnlockLevel { get; set; } = -1;
          public Inventory Inventory => _inventory;
          /// <summary>
          /// With unique IDs on and a reference assigned, the ID is the prefix plus the reference
          /// ID; otherwise the serialized string is used.
          /// </summary>
          [ShowNativeProperty] public string StorageID => _useUniqueID && _uniqueIDReference ? UNIQUE_ID_STORAGE_ID_PREFIX + _uniqueIDReference.ID : _storageID;
          /// <summary>
          /// The four lists are resolved lazily through InventorySystemManager by ID and cached, so
          /// later serialized changes only appear after ClearFilter resets the caches.
          /// </summary>
          public ItemCategory[] BlacklistCategories => _runtimeInitializedBlackListCategories ??= _blacklistCategories.Select(x => InventorySystemManager.GetItemCategory(x.ID)).ToArray();
          public ItemCategory[] WhitelistCategories => _runtimeInitializedWhiteListCategories ??= _whitelistCategories.Select(x => InventorySystemManager.GetItemCategory(x.ID)).ToArray();
          public ItemDefinition[] BlacklistItemDefinitions => _runtimeInitializedBlackListItemDefinitions ??= _blacklistItemDefinitions.Select(x => InventorySystemManager.GetItemDefinition(x.ID)).ToArray();
          public ItemDefinition[] WhitelistItemDefinitions => _runtimeInitializedWhiteListItemDefinitions ??= _whitelistItemDefinitions.Select(x => InventorySystemManager.GetItemDefinition(x.ID)).ToArray();
          public event Func<Item, bool> DisableFilter
          {
               add => _disableFilters.Add(value);
               remove => _disableFilters.Remove(value);
          }
          public int StartUnLockLevel => _startUnlockLevel;
          /// <summary>
          /// True only when no item info in the inventory carries an item, i.e. the box is empty.
          /// </summary>
          public bool IsStorable
          {
               get
               {
                    foreach (ItemInfo itemInfo in _inventory.AllItemInfos)
                    {
                         if (itemInfo.Item != null)
                              return false;
                    }
                    return true;
               }
          }
          public bool IsDynamic => _isDynamic;
          public string PropInstanceID => _propObject != null ? _propObject.InstanceID : "";
          /// <summary>
          /// A box with no usable ID is destroyed before registration, so it never enters the
          /// cache.
          /// </summary>
          private void Awake()
          {
               string storageID = StorageID;
               if (string.IsNullOrEmpty(storageID) || storageID.Equals(UNIQUE_ID_STORAGE_ID_PREFIX))
               {
                    Debug.LogWarning($"[창고] '{gameObject.scene.name}/{gameObject.name}' 에 StorageID 값이 없습니다! 오브젝트를 파괴합니다.");
                    Destroy(gameObject);
                    return;
               }
               // Registration is first-wins: a second box with the same ID is not stored, and
               // lookups return the earlier one.
               ItemStorageBoxCache.Register(storageID, this);
               _inventory = GetComponentInChildren<Inventory>();
          }
          private void OnDestroy()
          {
               ItemStorageBoxCache.Unregister(StorageID);
          }
          private void Start()
          {
               Initialize();
          }
          /// <summary>
          /// Runs once from Start; later calls return early unless force is true.
          /// </summary>
          public void Initialize(bool force = false)
          {
               void CreateItemCollections()
               {
                    // Page count is the slots needed at max level divided by page size, rounded up
                    // and capped at four; with 8 slots per level, 24 per page and max level 9, 8 /
                    // 24 * 9 = 3 pages.
                    int segmentCount = Mathf.Min(Mathf.CeilToInt((float)_slotCountUnlockedPerLevel / _itemCollectionSlotCountLimit * _maxUnlockLevel), ITEM_COLLECTION_COUNT_LIMIT);
                    // Slots to hand out across pages, filled page by page: level 4 gives 32, so
                    // the first page gets 24, the second 8 and the third 0.
                    int remainedCount = UnlockLevel * _slotCountUnlockedPerLevel;
                    for (int i = 0; i < segmentCount; i++)
                    {
                         FixedSizeItemCollection collection;
                         // The first page reuses the inventory's main collection, which must
                         // already be a FixedSizeItemCollection or the cast throws; the other
                         // pages are created and added.
                         if (i == 0)
                         {
                              collection = (FixedSizeItemCollection)_inventory.MainItemCollection;
                         }
                         else
                         {
                              collection = new FixedSizeItemCollection();
                              collection.Initialize(_inventory, false);
                              _inventory.AddItemCollection(collection);
                         }
                         collection.SetNumberOfStacks(Mathf.Min(remainedCount, _itemCollectionSlotCountLimit));
                         remainedCount = Mathf.Max(remainedCount - _itemCollectionSlotCountLimit, 0);
                    }
               }
               if (_isInitialized && !force)
                    return;
               _isInitialized = true;
               // The start level applies only while no level has been set yet. Pages are also built
               // for a level set before Start while only the first page exists; a loaded save has
               // restored its own pages.
               if (UnlockLevel < 0 || _inventory.GetItemCollectionCount() == 1)
               {
                    if (UnlockLevel < 0)
                         UnlockLevel = _startUnlockLevel;
                    CreateItemCollections();
               }
               // The built-in rule: null items and items without a Storable attribute are
               // disabled, blacklist matches win over whitelists, and when both whitelists are
               // empty every other storable item is allowed.
               DisableFilter += (item) =>
               {
                    if (item == null)
                         return true;
                    if (item.TryGetAttributeValue("Storable", out bool storable))
                    {
                         if (!storable)
                              return true;
                         bool isInBlacklists = (BlacklistItemDefinitions.Length > 0 && BlacklistItemDefinitions.Any(x => x.InherentlyContains(item.ItemDefinition))) ||
                                                (BlacklistCategories.Length > 0 && BlacklistCategories.Any(x => x.InherentlyContains(item.Category)));
                         if (isInBlacklists)
                              return true;
                         // Reached only after the blacklist check, so an item on both a blacklist
                         // and a whitelist stays disabled.
                         if (WhitelistItemDefinitions.Length <= 0 && WhitelistCategories.Length <= 0)
                              return false;
                         bool isInWhitelists = (WhitelistItemDefinitions.Length > 0 && WhitelistItemDefinitions.Any(x => x.InherentlyContains(item.ItemDefinition))) ||
                                               (WhitelistCategories.Length > 0 && WhitelistCategories.Any(x => x.InherentlyContains(item.Category)));
                         return !isInWhitelists;
                    }
                    return true;
               };
          }
          /// <summary>
          /// Uses the box's own close event as the close callback and the default storage page.
          /// </summary>
          public void Open()
          {
               Open(_onClose.Invoke, nameof(ItemStorageBox));
               _onOpen.Invoke();
          }
          /// <summary>
          /// A second call in the same frame returns early. The default UI name opens the shared
          /// inventory page against the main collection only; any other name opens that UI with the
          /// player and box inventories.
          /// </summary>
          public void Open(Action closeCallback = null, string uiName = nameof(ItemStorageBox))
          {
               bool IsItemDisabled(Item item)
               {
                    return _disableFilters.Any(x => x(item));
               }
               if (_openRequestedFrames == UnityEngine.Time.frameCount)
                    return;
               _openRequestedFrames = UnityEngine.Time.frameCount;
               if (uiName == nameof(ItemStorageBox))
               {
                    PauseController.Pause(PauseType.Popup, new(this));
                    var inventoryUIData = UI.NewInventory.Shared.InventoryPageOptions.CreateDefault<StorageInventoryPageOptions>();
                    inventoryUIData.TradingInventoryItemCollection = _inventory.MainItemCollection;
                    inventoryUIData.OnPredicateAvailableItem = (x, itemStack) => !IsItemDisabled(itemStack.Item);
                    inventoryUIData.OnPutIn = () => _onPutIn?.Invoke();
                    inventoryUIData.OnPutOut = () => _onPutOut?.Invoke();
                    // Input is resumed through a coroutine after the caller's close callback has
                    // run.
                    inventoryUIData.OnClose = () =>
                    {
                         closeCallback?.Invoke();
                         GlobalCoroutineRunner.StartCoroutine(DeferredResumeInput());
                    };
                    UIManager.GetRootUI("DefaultUI").Open("NewInventory", inventoryUIData);
               }
               else
               {
                    // This route does not call PauseController.Pause, and its close callback is
                    // passed through unchanged, without the deferred resume.
                    var data = new ItemStorageBoxUIData(InventoryUtility.PlayerInventory, _inventory, closeCallback, () => _onPutIn?.Invoke(), () => _onPutOut?.Invoke(), IsItemDisabled);
                    UIManager.GetRootUI("DefaultUI").Open(uiName, data);
               }
          }
          /// <summary>
          /// Same as the default route of the other overload, but always opens the item receiver
          /// page with the given text as its table title.
          /// </summary>
          public void Open(LocalizedString text, Action closeCallback = null, string uiName = nameof(ItemStorageBox))
          {
               bool IsItemDisabled(Item item)
               {
                    return _disableFilters.Any(x => x(item));
               }
               if (_openRequestedFrames == UnityEngine.Time.frameCount)
                    return;
               _openRequestedFrames = UnityEngine.Time.frameCount;
               PauseController.Pause(PauseType.Popup, new(this));
               var inventoryUIData = UI.NewInventory.Shared.InventoryPageOptions.CreateDefault<BasicItemReceiverInventoryPageOptions>();
               inventoryUIData.TradingInventoryItemCollection = _inventory.MainItemCollection;
               inventoryUIData.OnPredicateAvailableItem = (x, itemStack) => !IsItemDisabled(itemStack.Item);
               inventoryUIData.OnPutIn = () => _onPutIn?.Invoke();
               inventoryUIData.OnPutOut = () => _onPutOut?.Invoke();
               inventoryUIData.OnClose = () =>
               {
                    closeCallback?.Invoke();
                    GlobalCoroutineRunner.StartCoroutine(DeferredResumeInput());
               };
               inventoryUIData.TableTitle = text;
               UIManager.GetRootUI("DefaultUI").Open("NewInventory", inventoryUIData);
          }
          /// <summary>
          /// The identifying strings are read before waiting; the popup pause is lifted 0.05
          /// seconds after the close.
          /// </summary>
          private IEnumerator DeferredResumeInput()
          {
               string executor = GetType().Name;
               string executeFrom = gameObject.scene.name + " / " + name;
               yield return new WaitForSeconds(0.05f);
               PauseController.Resume(PauseType.Popup, new(executor, executeFrom));
          }
          /// <summary>
          /// Clamps only against the max level and rebuilds slot counts only when the level really
          /// changes.
          /// </summary>
          public void SetUnlockLevel(int level)
          {
               level = Mathf.Min(level, _maxUnlockLevel);
               if (UnlockLevel != level)
               {
                    UnlockLevel = level;
                    UpdateItemCollections();
               }
          }
          /// <summary>
          /// Adds to the current level, capped at the max; at the cap nothing is resized.
          /// </summary>
          public void AddUnlockLevel(int level = 1)
          {
               int prevLevel = UnlockLevel;
               UnlockLevel = Mathf.Min(UnlockLevel + level, _maxUnlockLevel);
               if (UnlockLevel != prevLevel)
               {
                    UpdateItemCollections();
               }
          }
          /// <summary>
          /// Resizes only pages that already exist and adds none, distributing slots the same way
          /// as page creation: level 2 gives 16 on the first page and 0 on the rest.
          /// </summary>
          private void UpdateItemCollections()
          {
               int remainedCount = UnlockLevel * _slotCountUnlockedPerLevel;
               for (int i = 0; i < _inventory.GetItemCollectionCount(); i++)
               {
                    FixedSizeItemCollection itemCollection = (FixedSizeItemCollection)_inventory.GetItemCollection(i);
                    itemCollection.SetNumberOfStacks(Mathf.Min(remainedCount, _itemCollectionSlotCountLimit));
                    remainedCount = Mathf.Max(remainedCount - _itemCollectionSlotCountLimit, 0);
               }
          }
          /// <summary>
          /// Replaces the serialized lists, while the resolved arrays already built by the
          /// properties stay cached until ClearFilter is called.
          /// </summary>
          public void SetItemFilter(List<ItemDefinition> blacklistItemDefinitions, List<ItemCategory> blacklistItemCategories, List<ItemDefinition> whitelistItemDefinitions, List<ItemCategory> whitelistItemCategories)
          {
               _blacklistItemDefinitions = blacklistItemDefinitions.ToArray();
               _whitelistItemDefinitions = whitelistItemDefinitions.ToArray();
               _blacklistCategories = blacklistItemCategories.ToArray();
               _whitelistCategories = whitelistItemCategories.ToArray();
          }
          /// <summary>
          /// Drops the resolved arrays so each property rebuilds its list from the serialized data
          /// on its next access.
          /// </summary>
          public void ClearFilter()
          {
               _runtimeInitializedBlackListItemDefinitions = null;
               _runtimeInitializedWhiteListItemDefinitions = null;
               _runtimeInitializedBlackListCategories = null;
               _runtimeInitializedWhiteListCategories = null;
          }
          /// <summary>
          /// The static script entry points look up the box by ID and do nothing, or return -1,
          /// when no box is registered under it.
          /// </summary>
          [LuaMethod]
          private static void AddStorageLevel(string storageID)
          {
               if (ItemStorageBoxCache.TryGetValue(storageID, out var target)) target.AddUnlockLevel();
          }
          [LuaMethod]
          private static void SetStorageLevel(string storageID, double level)
          {
               // The script number is truncated to an int before the level is set.
               if (ItemStorageBoxCache.TryGetValue(storageID, out var target)) target.SetUnlockLevel((int)level);
          }
          [LuaMethod]
          private static int GetStorageLevel(string storageID)
          {
               return ItemStorageBoxCache.TryGetValue(storageID, out var target) ? target.UnlockLevel : -1;
          }
          [LuaMethod]
          private static int GetStorageStartLevel(string storageID)
          {
               return ItemStorageBoxCache.TryGetValue(storageID, out var target) ? target._startUnlockLevel : -1;
          }
     }
     /// <summary>
     /// Maps storage IDs to live boxes, filled by Awake and emptied by OnDestroy.
     /// </summary>
     public static class ItemStorageBoxCache
     {
          private static Dictionary<string, ItemStorageBox> _itemStorageBoxCaches = new();
          /// <summary>
          /// Runs at subsystem registration when play starts, so entries left in the static
          /// dictionary from an earlier session are cleared.
          /// </summary>
          [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
          private static void DomainReset()
          {
               _itemStorageBoxCaches.Clear();
          }
          public static void Register(string id, ItemStorageBox itemStorageBox)
          {
               if (!_itemStorageBoxCaches.ContainsKey(id))
                    _itemStorageBoxCaches.Add(id, itemStorageBox);
          }
          /// <summary>
          /// Removes whatever entry holds this ID, without checking which box registered it.
          /// </summary>
          public static void Unregister(string id)
          {
               if (_itemStorageBoxCaches.ContainsKey(id))
                    _itemStorageBoxCaches.Remove(id);
          }
          /// <summary>
          /// A miss logs a warning, so each helper below that finds no box also logs one and
          /// returns 0 or does nothing.
          /// </summary>
          public static bool TryGetValue(string id, out ItemStorageBox value)
          {
               if (_itemStorageBoxCaches.TryGetValue(id, out value))
               {
                    return true;
               }
               Debug.LogWarning($"[창고] '{id}' 이름을 가진 창고가 없습니다!");
               return false;
          }
          public static IEnumerable<ItemStorageBox> GetAllItemStorage() => _itemStorageBoxCaches.Values;
          public static int GetItemCount(string id, ItemDefinition itemDefinition)
          {
               if (TryGetValue(id, out var target))
                    return InventoryUtility.GetItemCount(target.Inventory, itemDefinition);
               return 0;
          }
          /// <summary>
          /// Sums the counts per definition, so a definition listed twice is counted twice.
          /// </summary>
          public static int GetItemCount(string id, ItemDefinition[] itemDefinitions)
          {
               if (TryGetValue(id, out var target))
               {
                    int count = 0;
                    foreach (var itemDefinition in itemDefinitions)
                    {
                         count += InventoryUtility.GetItemCount(target.Inventory, itemDefinition);
                    }
                    return count;
               }
               return 0;
          }
          public static int GetItemCount(string id, ItemCategory itemCategory)
          {
               if (TryGetValue(id, out var target))
                    return InventoryUtility.GetItemCount(target.Inventory, itemCategory);
               return 0;
          }
          public static void AddItem(string id, ItemDefinition itemDefinition, int amount = 1)
          {
               if (TryGetValue(id, out var target))
                    InventoryUtility.AddItem(target.Inventory, new ItemInfo(itemDefinition, amount));
          }
     }
}
