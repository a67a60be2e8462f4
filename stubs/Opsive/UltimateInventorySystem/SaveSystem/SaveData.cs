// Stand-in for Opsive.UltimateInventorySystem.SaveSystem.SaveData (Opsive UIS): serialized saver data by key.
using System;
using System.Collections.Generic;
using Opsive.Shared.Utility;

namespace Opsive.UltimateInventorySystem.SaveSystem
{
    [Serializable]
    public class SaveData
    {
        public Dictionary<string, Serialization> Entries = new Dictionary<string, Serialization>();

        public IReadOnlyCollection<string> SaveDataKeys => Entries.Keys;

        public void Set(string key, Serialization data) => Entries[key] = data;
        public bool TryGetValue(string key, out Serialization data) => Entries.TryGetValue(key, out data);
        public bool Remove(string key) => Entries.Remove(key);
    }
}
