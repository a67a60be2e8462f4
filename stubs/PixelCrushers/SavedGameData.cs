// Stand-in for PixelCrushers.SavedGameData (Pixel Crushers Save System): saved records by key, each with its scene index and data string.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PixelCrushers
{
    [Serializable]
    public class SavedGameData
    {
        [Serializable]
        public class SaveRecord
        {
            public string key;
            public int sceneIndex;
            public string data;

            public SaveRecord() { }
            public SaveRecord(string key, int sceneIndex, string data)
            {
                this.key = key;
                this.sceneIndex = sceneIndex;
                this.data = data;
            }
        }

        [JsonProperty] public int m_version;
        [JsonProperty] public string m_sceneName = string.Empty;

        [JsonIgnore] public Dictionary<string, SaveRecord> Dict { get; } = new Dictionary<string, SaveRecord>();

        [JsonProperty("m_list")]
        List<SaveRecord> list
        {
            get => new List<SaveRecord>(Dict.Values);
            set
            {
                Dict.Clear();
                if (value != null) foreach (var r in value) if (r?.key != null) Dict[r.key] = r;
            }
        }

        [JsonIgnore] public int version { get => m_version; set => m_version = value; }
        [JsonIgnore] public string sceneName { get => m_sceneName; set => m_sceneName = value; }

        public string GetData(string key) => key != null && Dict.TryGetValue(key, out var r) ? r.data : null;
        public SaveRecord GetDataInfo(string key) => key != null && Dict.TryGetValue(key, out var r) ? r : null;
        public void SetData(string key, int sceneIndex, string data) => Dict[key] = new SaveRecord(key, sceneIndex, data);
        public void DeleteData(string key) => Dict.Remove(key);
    }
}
