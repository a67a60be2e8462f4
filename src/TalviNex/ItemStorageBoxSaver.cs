/*
 * Saves and restores an ItemStorageBox's inventory and unlock level through the inventory save
 * system. FullKey chooses the save key: the storage ID for non-dynamic boxes, otherwise the prop
 * instance ID plus a postfix. SerializeSaveData packs each collection's ID/amount array, the
 * collection sizes and the unlock level, and registers the item IDs with the item saver under the
 * same key. DeserializeAndLoadSaveData rebuilds fixed-size collections from that data, restores
 * the unlock level and then calls Initialize(false) on the box. Prop save events reach Save and
 * Load through OnSave and OnLoad.
 */
using System;
using NaughtyAttributes;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.SaveSystem;
using TalviNex.GridBuildingSystem;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(ItemStorageBox))]
    public class ItemStorageBoxSaver : FixedSizeInventorySaver, IPropSaveEventHandler 
    {
        [Serializable]
        public struct InventorySaveData
        {
            /// <summary>
            /// Parallel to itemCollectionSizes: entry i holds the slots of collection i, and
            /// itemCollectionSizes[i] is its stack count.
            /// </summary>
            public IDAmountSaveData[][] ItemIDAmountsPerCollection;
            public int[] itemCollectionSizes;
            public int StorageUnlockLevel;
        }
        
        private ItemStorageBox _itemStorageBox;
        
        public const string SAVE_KEY_POSTFIX = "_ItemStorageBoxData";
        /// <summary>
        /// Reads _itemStorageBox, so it is only usable after Awake has cached the component.
        /// </summary>
        public override string FullKey
        {
            get
            {
                // NOTE: Static storage 처럼 정적이라면 storageID 로 key 생성
                if (_itemStorageBox.IsDynamic == false)
                {
                    return _itemStorageBox.StorageID;
                }
                
                // NOTE: Prop instance Id 기반으로 key 생성
                return _overrideKey;
            }
        }
        
        /// <summary>
        /// For example, a PropInstanceID that formats as 42 gives the key "42_ItemStorageBoxData".
        /// </summary>
        private string _overrideKey => $"{_itemStorageBox.PropInstanceID}{SAVE_KEY_POSTFIX}";

        protected override void Awake()
        {
            base.Awake();

            _itemStorageBox = GetComponent<ItemStorageBox>();
        }

        public void OnSave()
        {
            Save();
        }

        public void OnLoad()
        {
            Load();
        }

        public override Serialization SerializeSaveData()
        {
            // With no inventory, nothing is registered with the item saver and the result is null.
            if (m_Inventory == null)
            {
                return null;
            }

            var (itemIDAmountsPerCollection, itemCollectionSizes, itemIDs) = GetInventoryItemSaveDataTuple();
            // Registers the inventory's item IDs under the same key as this data, so the item
            // saver stores the items those IDs refer to.
            SaveSystemManager.InventorySystemManagerItemSaver.SetItemsToSave(FullKey, new ListSlice<uint>(itemIDs));
            
            return Serialization.Serialize(new InventorySaveData { ItemIDAmountsPerCollection = itemIDAmountsPerCollection, itemCollectionSizes = itemCollectionSizes, StorageUnlockLevel = _itemStorageBox.UnlockLevel });
        }

        public override void DeserializeAndLoadSaveData(Serialization serializedSaveData)
        {
            void LoadInventoryData(InventorySaveData inventorySaveData)
            {
                for (int i = 0; i < inventorySaveData.ItemIDAmountsPerCollection.Length; ++i) {
                    // 기존 Storage의 경우 이미 Container에 ItemCollection이 추가되어 있어서 중복으로 추가되는 것을 방지
                    var itemCollection = new FixedSizeItemCollection();
                    itemCollection.Initialize(m_Inventory,false);
                    
                    m_Inventory.AddItemCollection(itemCollection);
                    // The stack count is set before any item is placed, so that slot j exists when
                    // the loop below fills it.
                    var butlerSize = inventorySaveData.itemCollectionSizes[i];
                    itemCollection.SetNumberOfStacks(butlerSize);
                    var idAmounts = inventorySaveData.ItemIDAmountsPerCollection[i];
                    for (int j = 0; j < idAmounts.Length; ++j) {
                        if (InventorySystemManager.ItemRegister.TryGetValue(idAmounts[j].ID, out var item)) {
                            // NOTE: 기존 Storage의 경우 이미 Container에 ItemCollection에 Item이 추가되어 있어서 중복으로 추가되는 것을 방지
                            var itemCollectionItemStacks = itemCollection.GetAllItemStacks();
                            // If the collection has j or fewer stacks, the item is not placed and
                            // only an error is logged.
                            if (itemCollectionItemStacks.Count > j)
                            {
                                // NOTE: ItemCollection 에 추가한 Item을 불러온 Data 로 ItemStack 초기화
                                var itemStack = itemCollectionItemStacks[j];
                                var itemAmount = new ItemAmount(item, idAmounts[j].Amount);
                                itemCollection.AddItem(new ItemInfo(itemAmount, item.ItemCollection, itemStack), j);
                            }
                            else
                            {
                                Debug.LogError($"[{nameof(ItemStorageBoxSaver)}] 알 수 없는 이유로 창고 아이템 '{item.name}' {idAmounts[j].Amount}개를 불러오지 못했습니다. (slotIndex={j})");
                            }
                        } else {
                            // An ID missing from the item register becomes an empty ItemInfo at
                            // slot j.
                            itemCollection.AddItem(new ItemInfo((Item)null, 0), j);
                        }
                    }
                }
            }
            
            if (m_Inventory == null) {
                return;
            }

            if (!m_Additive) {
                // The inventory collections may change while removing them so update the for loop.
                for (int i = 0; i < m_Inventory.GetItemCollectionCount(); ++i) {
                    // The i-- undoes the ++i after each removal, so the loop keeps removing at
                    // index 0 until the count reaches zero.
                    m_Inventory.RemoveItemCollection(m_Inventory.GetItemCollection(i--));
                }
            }

            // The `as` cast gives null when the deserialized object is not an InventorySaveData.
            // In that case, and when the array is null, the method returns with the collections
            // already cleared (if not additive) and the unlock level left unchanged.
            var inventorySaveData = serializedSaveData.DeserializeFields() as InventorySaveData?;
            if (inventorySaveData?.ItemIDAmountsPerCollection == null) {
                return;
            }
            
            LoadInventoryData(inventorySaveData.Value);
            _itemStorageBox.UnlockLevel = inventorySaveData.Value.StorageUnlockLevel;
            // Runs only after the collections and the unlock level are restored.
            _itemStorageBox.Initialize(false);
        }

        GameObject IPropSaveEventHandler.gameObject => gameObject;
    }
}
