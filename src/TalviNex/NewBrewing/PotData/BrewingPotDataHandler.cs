/*
 * Tracks wear on witch pots in a sparse map keyed by pot ID, where a pot with no entry counts as
 * being at full durability. Auto brewing wears the pot down through DecreaseDurability, and repair
 * raises it through IncreaseDurability, often via the cached BrewingPotDurability objects that
 * GetDurability hands to the UI. Every write goes through SetCurrentDurability, which clamps the
 * value, raises OnDurabilityChanged and refreshes that pot's cached object. The map is written to
 * and read from the save as parallel lists, ordered with inventory data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.NewBrewing.PotData
{
    /// <summary>
    /// The durability of each witch's pot (by its prop/item ID). Auto brewing wears it down and fails more often
    /// on a worn pot; repairing (the management UI) and buying a new pot restore it. Saved with the game.
    /// </summary>
    public static class BrewingPotDataHandler
    {
        private const string BREWING_POT_SAVE_KEY = "System_BrewingPot_Durability";
        /// <summary>
        /// Used as the maximum only when the workbench stats table cannot be found.
        /// </summary>
        private const float DEFAULT_MAX_DURABILITY = 1000f;

        /// <summary>
        /// At or above this share of the maximum an auto brew always succeeds; below it the chance falls linearly
        /// to MIN_SUCCESS_PROBABILITY at zero durability.
        /// </summary>
        private const float FULL_SUCCESS_DURABILITY_RATIO = 0.5f;
        private const int MIN_SUCCESS_PROBABILITY = 30;

        [Serializable]
        private class SaveData
        {
            /// <summary>
            /// Pairs are kept as two lists matched by index, and Load reads them back by position.
            /// </summary>
            public List<string> PotIDs = new List<string>();
            public List<float> Durabilities = new List<float>();
        }

        /// <summary>
        /// Holds only pots whose durability has been set. A pot that is missing here reads as full
        /// in GetCurrentDurability.
        /// </summary>
        private static readonly Dictionary<string, float> _durabilities = new Dictionary<string, float>();
        /// <summary>
        /// One cached object per ID, so whoever holds it is notified on every change and after a
        /// load.
        /// </summary>
        private static readonly Dictionary<string, BrewingPotDurability> _durabilityObjects = new Dictionary<string, BrewingPotDurability>();
        private static OrderableOperation _saveOperation;
        private static OrderableOperation _loadOperation;

        public static event Action<string, float> OnDurabilityChanged;

        public static float MaxDurability
        {
            get
            {
                var table = ContentDatabaseHandler.GetTable<WorkbenchStatsTableAsset>();
                return table != null ? table.MaxDurability : DEFAULT_MAX_DURABILITY;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            // Static state can survive between play sessions, so it is reset before any scene
            // loads.
            _durabilities.Clear();
            _durabilityObjects.Clear();
            OnDurabilityChanged = null;

            // The previous pair is unregistered first, so Save and Load are never registered
            // twice.
            if (_saveOperation != null)
                SaveOperationHandler.UnregisterOperationToEvent(_saveOperation, _loadOperation);

            _saveOperation = new OrderableOperation(Save, OrderableOperation.PredefinedOrder.Inventory, OrderableOperation.Priority.Low);
            _loadOperation = new OrderableOperation(Load, OrderableOperation.PredefinedOrder.Inventory, OrderableOperation.Priority.Low);
            SaveOperationHandler.RegisterOperationToEvent(_saveOperation, _loadOperation);
        }

        /// <summary>
        /// The pot's durability; a pot never worn is at the maximum. Null when the ID is not a pot.
        /// </summary>
        public static float? GetCurrentDurability(string potID)
        {
            if (string.IsNullOrEmpty(potID))
                return null;

            if (_durabilities.TryGetValue(potID, out float durability))
                return durability;

            // A non-pot ID gives null here, which makes DecreaseDurability and IncreaseDurability
            // do nothing for it.
            return IsPot(potID) ? MaxDurability : (float?)null;
        }

        public static void SetCurrentDurability(string potID, float durability)
        {
            if (string.IsNullOrEmpty(potID))
                return;

            // The value is kept within 0 to MaxDurability. With a maximum of 1000, setting 1200
            // stores 1000 and setting -5 stores 0.
            float value = Mathf.Clamp(durability, 0f, MaxDurability);
            _durabilities[potID] = value;
            OnDurabilityChanged?.Invoke(potID, value);
            if (_durabilityObjects.TryGetValue(potID, out var durabilityObject))
                durabilityObject.NotifyChanged();
        }

        public static void DecreaseDurability(string potID, float amount)
        {
            float? current = GetCurrentDurability(potID);
            if (current.HasValue)
                SetCurrentDurability(potID, current.Value - Mathf.Max(0f, amount));
        }

        public static void IncreaseDurability(string potID, float amount)
        {
            float? current = GetCurrentDurability(potID);
            if (current.HasValue)
                SetCurrentDurability(potID, current.Value + Mathf.Max(0f, amount));
        }

        /// <summary>
        /// Chance (0 to 100) that an auto brew with the pot at this durability succeeds.
        /// </summary>
        public static int GetAutoBrewingSuccessProbability(float durability)
        {
            float max = MaxDurability;
            // Guards the division below against a zero maximum.
            if (max <= 0f)
                return 100;

            float ratio = Mathf.Clamp01(durability / max);
            if (ratio >= FULL_SUCCESS_DURABILITY_RATIO)
                return 100;

            // With a maximum of 1000 and durability 200, the ratio is 0.2, which becomes 0.4 after
            // dividing by 0.5. Lerp from 30 to 100 gives 58, while 0 durability gives 30.
            return Mathf.RoundToInt(Mathf.Lerp(MIN_SUCCESS_PROBABILITY, 100f, ratio / FULL_SUCCESS_DURABILITY_RATIO));
        }

        /// <summary>
        /// The pot's durability as something the management (repair) UI can restore.
        /// </summary>
        public static BrewingPotDurability GetDurability(string potID)
        {
            if (string.IsNullOrEmpty(potID))
                return null;

            if (!_durabilityObjects.TryGetValue(potID, out var durability))
                _durabilityObjects[potID] = durability = new BrewingPotDurability(potID);

            return durability;
        }

        private static bool IsPot(string potID)
        {
            var table = ContentDatabaseHandler.GetTable<WorkbenchTableAsset>();
            // Only an ID whose base stats are pot stats counts as a pot.
            return table != null && table.TryGetStats(potID, out WorkbenchInfoArgs args) && args.BaseStats is PotWorkbenchStatsData;
        }

        private static IEnumerator Save()
        {
            var data = new SaveData();
            foreach (var pair in _durabilities)
            {
                data.PotIDs.Add(pair.Key);
                data.Durabilities.Add(pair.Value);
            }

            SaveFunction.Save(BREWING_POT_SAVE_KEY, data);
            yield break;
        }

        private static IEnumerator Load()
        {
            // The map is cleared before reading, so pots absent from the save go back to full
            // durability.
            _durabilities.Clear();
            if (SaveFunction.Load(BREWING_POT_SAVE_KEY, out SaveData data) && data != null)
            {
                // If the two lists differ in length, the extra tail of the longer one is dropped.
                int count = Mathf.Min(data.PotIDs.Count, data.Durabilities.Count);
                for (int i = 0; i < count; i++)
                    _durabilities[data.PotIDs[i]] = data.Durabilities[i];
            }

            // Only the cached objects are notified after a load, and OnDurabilityChanged is not
            // raised here.
            foreach (var durabilityObject in _durabilityObjects.Values)
                durabilityObject.NotifyChanged();

            yield break;
        }
    }
}
