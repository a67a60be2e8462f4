// Stand-in for Opsive.UltimateInventorySystem.SaveSystem.InventorySystemManagerItemSaver (Opsive UIS): saves the items other savers refer to by ID, and recreates them on load.
using System;
using System.Collections.Generic;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;

namespace Opsive.UltimateInventorySystem.SaveSystem
{
    public class InventorySystemManagerItemSaver : SaverBase
    {
        [Serializable]
        public struct ItemsSaveData
        {
            public Item[] Items;
        }

        private readonly Dictionary<string, uint[]> m_ItemIDsByKey = new Dictionary<string, uint[]>();

        public override string FullKey => string.IsNullOrEmpty(m_Key) ? "InventorySystemManagerItemSaver" : m_Key;

        protected override void Awake()
        {
            SaveSystemManager.SetItemSaver(this);
            base.Awake();
        }

        public void SetItemsToSave(string key, ListSlice<uint> itemIDs)
        {
            var ids = new uint[itemIDs.Count];
            for (int i = 0; i < ids.Length; i++) ids[i] = itemIDs[i];
            m_ItemIDsByKey[key] = ids;
        }

        public override Serialization SerializeSaveData()
        {
            var seen = new HashSet<uint>();
            var items = new List<Item>();
            foreach (var ids in m_ItemIDsByKey.Values) {
                foreach (var id in ids) {
                    if (seen.Add(id) && InventorySystemManager.ItemRegister.TryGetValue(id, out var item) && item.ItemDefinition != null) items.Add(item);
                }
            }
            return Serialization.Serialize(new ItemsSaveData { Items = items.ToArray() });
        }

        public override void DeserializeAndLoadSaveData(Serialization serializedSaveData)
        {
            var data = serializedSaveData?.DeserializeFields() as ItemsSaveData?;
            if (data?.Items == null) return;
            foreach (var saved in data.Value.Items) {
                if (saved?.ItemDefinition == null || InventorySystemManager.ItemRegister.TryGetValue(saved.ID, out _)) continue;
                InventorySystemManager.ItemRegister.Register(saved);
            }
        }
    }
}
