/*
 * Stores, for each character ID, the set of item names whose present preference the player has
 * discovered. UnlockPresent is the public way into SetDynamicPresentData, which adds a pair and
 * raises OnSetDynamicPresentData only when the pair is new. Save flattens the sets into two
 * parallel lists. Load clears the data and replays every saved pair through SetDynamicPresentData,
 * so listeners receive the event once for each restored pair as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Which present preferences of each character the player has found out (by giving the item, or by a cheat
    /// through SetDynamicPresentData). Saved with the game.
    /// </summary>
    public static class PresentSystem
    {
        [Serializable]
        private class SaveData
        {
            /// <summary>
            /// Entry i of CharacterIDs belongs with entry i of ItemNames.
            /// </summary>
            public List<string> CharacterIDs = new List<string>();
            public List<string> ItemNames = new List<string>();
        }

        private const string PRESENT_SAVE_KEY = "System_Present_Data";

        /// <summary>
        /// Each inner set holds an item name at most once per character.
        /// </summary>
        private static readonly Dictionary<string, HashSet<string>> _knownPresents = new Dictionary<string, HashSet<string>>();
        private static OrderableOperation _saveOperation;
        private static OrderableOperation _loadOperation;

        public static event Action<string, string> OnSetDynamicPresentData;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _knownPresents.Clear();
            OnSetDynamicPresentData = null;

            if (_saveOperation != null)
                SaveOperationHandler.UnregisterOperationToEvent(_saveOperation, _loadOperation);

            _saveOperation = new OrderableOperation(Save, OrderableOperation.PredefinedOrder.Inventory, OrderableOperation.Priority.Low);
            _loadOperation = new OrderableOperation(Load, OrderableOperation.PredefinedOrder.Inventory, OrderableOperation.Priority.Low);
            SaveOperationHandler.RegisterOperationToEvent(_saveOperation, _loadOperation);
        }

        /// <summary>
        /// A null character ID returns false instead of reaching the dictionary lookup, which would
        /// throw on a null key.
        /// </summary>
        public static bool IsPresentUnlocked(string characterID, string itemName) =>
            characterID != null && _knownPresents.TryGetValue(characterID, out var items) && items.Contains(itemName);

        public static void UnlockPresent(string characterID, string itemName) => SetDynamicPresentData(characterID, itemName);

        /// <summary>
        /// Records that the player knows how the character feels about the item (its default item's asset name).
        /// </summary>
        private static void SetDynamicPresentData(string characterID, string itemName)
        {
            // A pair with a missing character ID or item name is ignored, and no event is raised.
            if (string.IsNullOrEmpty(characterID) || string.IsNullOrEmpty(itemName))
                return;

            if (!_knownPresents.TryGetValue(characterID, out var items))
                _knownPresents[characterID] = items = new HashSet<string>();

            // HashSet.Add returns false for a pair that is already known, so the event fires only
            // once per pair.
            if (items.Add(itemName))
                OnSetDynamicPresentData?.Invoke(characterID, itemName);
        }

        private static IEnumerator Save()
        {
            var data = new SaveData();
            foreach (var pair in _knownPresents)
            {
                foreach (var item in pair.Value)
                {
                    // Writes one row per pair; a character with three known items becomes three
                    // rows that repeat its ID.
                    data.CharacterIDs.Add(pair.Key);
                    data.ItemNames.Add(item);
                }
            }

            SaveFunction.Save(PRESENT_SAVE_KEY, data);
            yield break;
        }

        private static IEnumerator Load()
        {
            // Cleared first, so that the replay below starts from nothing.
            _knownPresents.Clear();
            if (SaveFunction.Load(PRESENT_SAVE_KEY, out SaveData data) && data != null)
            {
                // If the lists have different lengths, only the shorter length is used; 5 IDs and
                // 4 names give 4 pairs.
                int count = Mathf.Min(data.CharacterIDs.Count, data.ItemNames.Count);
                for (int i = 0; i < count; i++)
                    SetDynamicPresentData(data.CharacterIDs[i], data.ItemNames[i]);
            }

            yield break;
        }
    }
}
