/*
 * Saves the manager's metadata as one array under a fixed key and loads it back. Save stores a
 * snapshot of the array, and Load replaces the store with the saved array or empties it when
 * nothing loads. Both coroutines finish in a single step.
 */
using System.Collections;
using TalviNex.Save;

namespace TalviNex.Quest
{
    public class QuestMetaDataSaver : AbstractMonoSavable
    {
        private const string QUEST_META_DATA_SAVE_KEY = "System_QuestMetaData";
        
        /// <inheritdoc />
        public override IEnumerator Save()
        {
            var metadata = QuestMetaDataManager.GetCachedMetaData();
            SaveFunction.Save(QUEST_META_DATA_SAVE_KEY, metadata);            
            
            yield break;
        }

        /// <inheritdoc />
        public override IEnumerator Load()
        {
            QuestMetaDataManager.ApplyData(SaveFunction.Load(QUEST_META_DATA_SAVE_KEY, out QuestMetaData[] metadata) ? metadata : null);
            yield break;
        }
    }
}
