// Stand-in for Opsive.UltimateInventorySystem.SaveSystem.SaveData (Opsive UIS): serialized saver data by key (kept as key and data arrays for JsonUtility).
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Utility;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.SaveSystem
{
    [Serializable]
    public class SaveData : ISerializationCallbackReceiver
    {
        public Dictionary<string, Serialization> Entries = new Dictionary<string, Serialization>();
        [SerializeField] private string[] m_SaveDataKeys;
        [SerializeField] private Serialization[] m_SerializedSaveData;

        public IReadOnlyCollection<string> SaveDataKeys => Entries.Keys;

        public void Set(string key, Serialization data) => Entries[key] = data;
        public bool TryGetValue(string key, out Serialization data) => Entries.TryGetValue(key, out data);
        public bool Remove(string key) => Entries.Remove(key);

        public void OnBeforeSerialize()
        {
            m_SaveDataKeys = Entries.Keys.ToArray();
            m_SerializedSaveData = Entries.Values.ToArray();
        }

        public void OnAfterDeserialize()
        {
            if (m_SaveDataKeys == null || m_SerializedSaveData == null) return;
            Entries = new Dictionary<string, Serialization>();
            for (int i = 0; i < m_SaveDataKeys.Length && i < m_SerializedSaveData.Length; i++) Entries[m_SaveDataKeys[i]] = m_SerializedSaveData[i];
        }
    }
}
