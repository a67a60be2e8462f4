// Stand-in for Opsive.UltimateInventorySystem.SaveSystem.InventorySaver (Opsive UIS): saves an inventory's stacks as item IDs and amounts per collection.
using System;
using System.Collections.Generic;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.SaveSystem
{
    public class InventorySaver : SaverBase
    {
        [Serializable]
        public struct InventorySaveData
        {
            public IDAmountSaveData[][] ItemIDAmountsPerCollection;
        }

        [SerializeField] protected Inventory m_Inventory;
        [SerializeField] protected bool m_Additive;

        protected override void Awake()
        {
            if (m_Inventory == null) m_Inventory = GetComponent<Inventory>();
            base.Awake();
        }

        public override Serialization SerializeSaveData()
        {
            if (m_Inventory == null) return null;
            var perCollection = new IDAmountSaveData[m_Inventory.GetItemCollectionCount()][];
            var itemIDs = new List<uint>();
            for (int i = 0; i < perCollection.Length; i++) {
                var stacks = m_Inventory.GetItemCollection(i).GetAllItemStacks();
                var list = new List<IDAmountSaveData>();
                foreach (var s in stacks) {
                    if (s.Item == null || s.Amount <= 0) continue;
                    list.Add(new IDAmountSaveData(s.Item.ID, s.Amount));
                    itemIDs.Add(s.Item.ID);
                }
                perCollection[i] = list.ToArray();
            }
            SaveSystemManager.InventorySystemManagerItemSaver.SetItemsToSave(FullKey, new ListSlice<uint>(itemIDs));
            return Serialization.Serialize(new InventorySaveData { ItemIDAmountsPerCollection = perCollection });
        }

        public override void DeserializeAndLoadSaveData(Serialization serializedSaveData)
        {
            if (m_Inventory == null) return;
            var data = serializedSaveData?.DeserializeFields() as InventorySaveData?;
            if (data?.ItemIDAmountsPerCollection == null) return;
            if (!m_Additive) foreach (var c in m_Inventory.ItemCollectionsReadOnly) c.RemoveAll(true, true);
            for (int i = 0; i < data.Value.ItemIDAmountsPerCollection.Length && i < m_Inventory.GetItemCollectionCount(); i++) {
                var collection = m_Inventory.GetItemCollection(i);
                foreach (var idAmount in data.Value.ItemIDAmountsPerCollection[i]) {
                    if (InventorySystemManager.ItemRegister.TryGetValue(idAmount.ID, out var item)) collection.AddItem(item, idAmount.Amount);
                }
            }
        }
    }
}
