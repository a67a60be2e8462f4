/*
 * Tracks unlocked map scenes in a set and changed maps in an ordered list, plus a gate-destination
 * flag. It writes and reads them as one record through save and load operations it registers with
 * SaveOperationHandler at play start. UnlockMap is the path that adds to both collections: it
 * checks the scene against the content table, adds it to the set, marks it changed and raises
 * OnMapUnlocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Core.MiniMap
{
    /// <summary>
    /// Which scenes' maps the player has (unlocked), which of them changed since the player last looked, and
    /// whether gate markers show their destination. Scenes with a map are the keys of MiniMapDataTableAsset.
    /// Saved with the game.
    /// </summary>
    public static class MiniMapDataHandler
    {
        /// <summary>
        /// The saved record; the set is stored as a list and rebuilt into a set on load.
        /// </summary>
        [Serializable]
        private class SaveData
        {
            public List<string> UnlockedScenes = new List<string>();
            public List<string> UpdatedScenes = new List<string>();
            public bool ExposeGateMarkerDestination;
        }

        private const string MINI_MAP_SAVE_KEY = "System_MiniMap_Data";

        private static readonly HashSet<string> _unlockedScenes = new HashSet<string>();
        private static readonly List<string> _updatedScenes = new List<string>();
        private static bool _exposeGateMarkerDestination;
        private static OrderableOperation _saveOperation;
        private static OrderableOperation _loadOperation;

        public static event Action<bool> OnExposeGateDestinationToggled;
        public static event Action<string> OnMapUnlocked;

        public static IReadOnlyList<string> UpdatedScenes => _updatedScenes;

        public static bool ExposeGateMarkerDestination
        {
            get => _exposeGateMarkerDestination;
            set
            {
                // Setting the same value does nothing, so the toggle event fires only on a real
                // change, including during Load.
                if (_exposeGateMarkerDestination == value)
                    return;

                _exposeGateMarkerDestination = value;
                OnExposeGateDestinationToggled?.Invoke(value);
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _unlockedScenes.Clear();
            _updatedScenes.Clear();
            _exposeGateMarkerDestination = false;
            OnExposeGateDestinationToggled = null;
            OnMapUnlocked = null;

            // Unregisters the operations from a previous play session first, so a session without
            // a domain reload does not leave the old pair registered alongside the new one.
            if (_saveOperation != null)
                SaveOperationHandler.UnregisterOperationToEvent(_saveOperation, _loadOperation);

            // Save and load share one order slot, Inventory with low priority.
            _saveOperation = new OrderableOperation(Save, OrderableOperation.PredefinedOrder.Inventory, OrderableOperation.Priority.Low);
            _loadOperation = new OrderableOperation(Load, OrderableOperation.PredefinedOrder.Inventory, OrderableOperation.Priority.Low);
            SaveOperationHandler.RegisterOperationToEvent(_saveOperation, _loadOperation);
        }

        public static bool IsRegistered(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
                return false;

            var table = ContentDatabaseHandler.GetTable<MiniMapDataTableAsset>();
            // A scene counts as having a map only if the MiniMapDataTableAsset from the content
            // database exists and lists it among its keys; a missing table means no scene is
            // registered.
            return table != null && table.Keys.Contains(sceneName);
        }

        public static bool IsUnlocked(string sceneName) => !string.IsNullOrEmpty(sceneName) && _unlockedScenes.Contains(sceneName);

        public static bool IsUpdated(string sceneName) => _updatedScenes.Contains(sceneName);

        /// <summary>
        /// Gives the player the map of the scene; a newly given map is also marked as updated.
        /// </summary>
        public static void UnlockMap(string sceneName)
        {
            if (!IsRegistered(sceneName))
            {
                // Scenes without map data are logged as a warning and left locked.
                Debug.LogWarning($"[지도] '{sceneName}' 씬의 지도 데이터가 없습니다.");
                return;
            }

            // HashSet.Add returns false for a map that is already unlocked, so unlocking it again
            // neither re-marks it as changed nor raises OnMapUnlocked.
            if (!_unlockedScenes.Add(sceneName))
                return;

            SetGameLevelUpdated(sceneName);
            OnMapUnlocked?.Invoke(sceneName);
        }

        /// <summary>
        /// Marks the map of the scene (or of every map scene of that game level) as changed.
        /// </summary>
        public static void SetGameLevelUpdated(string gameLevelName)
        {
            if (string.IsNullOrEmpty(gameLevelName))
                return;

            // Adds the name only once and keeps first-marked order; the name is stored as given,
            // with no check against the content table.
            if (!_updatedScenes.Contains(gameLevelName))
                _updatedScenes.Add(gameLevelName);
        }

        public static void RemoveSceneFromUpdatedInList(string sceneName)
        {
            // Removing a name that is not in the list does nothing.
            _updatedScenes.Remove(sceneName);
        }

        private static IEnumerator Save()
        {
            // Copies the set and the list into fresh lists, so the saved record does not share
            // collections with this handler; the coroutine finishes at once.
            SaveFunction.Save(MINI_MAP_SAVE_KEY, new SaveData
            {
                UnlockedScenes = _unlockedScenes.ToList(),
                UpdatedScenes = new List<string>(_updatedScenes),
                ExposeGateMarkerDestination = _exposeGateMarkerDestination,
            });
            yield break;
        }

        private static IEnumerator Load()
        {
            // Clears first, so a failed or empty load leaves no maps from the previous game, and
            // the flag falls back to false.
            _unlockedScenes.Clear();
            _updatedScenes.Clear();
            if (SaveFunction.Load(MINI_MAP_SAVE_KEY, out SaveData data) && data != null)
            {
                _unlockedScenes.UnionWith(data.UnlockedScenes);
                _updatedScenes.AddRange(data.UpdatedScenes);
                // Goes through the property, so OnExposeGateDestinationToggled fires if the loaded
                // value differs from the current one.
                ExposeGateMarkerDestination = data.ExposeGateMarkerDestination;
            }
            else
            {
                ExposeGateMarkerDestination = false;
            }

            yield break;
        }
    }
}
