/*
 * Holds one PeopleMetadata per villager ID and creates it on the first GetData call. An entry is
 * only created if the NPCInfoTable from ContentDatabaseHandler knows that ID. Save writes all
 * cached entries as a list, and Load replaces the cache with the saved entries, keyed by their
 * CharacterID. Because entries are created lazily, the save only contains villagers that were
 * requested or loaded.
 */
using System.Collections;
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.People.Runtime.Metadata
{
    /// <summary>
    /// The note metadata of every villager of the NPC info table, made on first use and saved with the game.
    /// </summary>
    public static class PeopleMetadataManager
    {
        private const string PEOPLE_METADATA_SAVE_KEY = "System_People_Metadata";

        /// <summary>
        /// Holds only villagers that were requested through GetData or restored from a save.
        /// </summary>
        private static readonly Dictionary<string, PeopleMetadata> _metadata = new Dictionary<string, PeopleMetadata>();
        private static OrderableOperation _saveOperation;
        private static OrderableOperation _loadOperation;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _metadata.Clear();

            // Unregisters the previous operations before registering new ones, so the save and
            // load run once each after a static reset.
            if (_saveOperation != null)
                SaveOperationHandler.UnregisterOperationToEvent(_saveOperation, _loadOperation);

            _saveOperation = new OrderableOperation(Save, OrderableOperation.PredefinedOrder.Dialogue, OrderableOperation.Priority.Low);
            _loadOperation = new OrderableOperation(Load, OrderableOperation.PredefinedOrder.Dialogue, OrderableOperation.Priority.Low);
            SaveOperationHandler.RegisterOperationToEvent(_saveOperation, _loadOperation);
        }

        /// <summary>
        /// The villager's metadata; null when the ID is not a villager of the NPC info table.
        /// </summary>
        public static PeopleMetadata GetData(string characterID)
        {
            if (string.IsNullOrEmpty(characterID))
                return null;

            // Cached entries are returned without checking the table again, so a loaded entry is
            // returned even if its ID is no longer in the table.
            if (_metadata.TryGetValue(characterID, out var data))
                return data;

            var table = ContentDatabaseHandler.GetTable<NPCInfoTable>();
            // If the table is missing or the ID is unknown, nothing is cached, so the next call
            // checks the table again.
            if (table == null || !table.TryGetNPCInfo(characterID, out _))
                return null;

            // Creates and caches the entry on the first successful lookup; later calls return this
            // same object.
            _metadata[characterID] = data = new PeopleMetadata(characterID);
            return data;
        }

        private static IEnumerator Save()
        {
            // Only the values are written; on load, each entry's own CharacterID becomes its key.
            SaveFunction.Save(PEOPLE_METADATA_SAVE_KEY, new List<PeopleMetadata>(_metadata.Values));
            yield break;
        }

        private static IEnumerator Load()
        {
            // Cleared before reading, so a save without this key starts with empty metadata.
            _metadata.Clear();
            if (SaveFunction.Load(PEOPLE_METADATA_SAVE_KEY, out List<PeopleMetadata> list) && list != null)
            {
                foreach (var data in list)
                {
                    // Entries that are null or have no ID are skipped; if two entries share an ID,
                    // the later one wins.
                    if (data != null && !string.IsNullOrEmpty(data.CharacterID))
                        _metadata[data.CharacterID] = data;
                }
            }

            yield break;
        }
    }
}
