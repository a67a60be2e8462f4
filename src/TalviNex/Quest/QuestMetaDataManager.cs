/*
 * Holds a process-wide map from quest ID to QuestMetaData. Gameplay code reads it through GetData,
 * and the saver takes a snapshot of it or replaces it entirely. The dictionary is cleared before
 * the first scene loads, so entries left in the static field do not carry into a new run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.Quest
{
    public static class QuestMetaDataManager
    {
        private static readonly Dictionary<string, QuestMetaData> _questMetaDataDictionary = new ();
        
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            _questMetaDataDictionary.Clear();
        }

        internal static QuestMetaData[] GetCachedMetaData() => _questMetaDataDictionary.Values.ToArray();

        internal static void ApplyData(QuestMetaData[] values)
        {
            // Loading replaces everything. A null array leaves the store empty.
            _questMetaDataDictionary.Clear();
            if (values == null)
                return;
            
            foreach (var value in values)
            {
                // If IDs repeat, the first entry is kept and later ones are ignored.
                _questMetaDataDictionary.TryAdd(value.ID, value);
            }
        }
        
        public static QuestMetaData GetData(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            
            // Acts as get-or-create: a new flagged entry is made only for a missing ID. Null or
            // empty IDs return null and store nothing.
            _questMetaDataDictionary.TryAdd(id, new QuestMetaData(id));
            
            return _questMetaDataDictionary[id];
        }
    }
}
