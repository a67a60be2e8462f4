/*
 * Keeps a dictionary of brewing history keyed by recipe ID; an entry is only created the first
 * time a recipe receives a result. ApplyBrewingResult passes each score and quantity to that
 * entry's Apply. Save and Load are wrapped in OrderableOperations and registered with
 * SaveOperationHandler. Save writes the entries as a list, and Load rebuilds the dictionary from
 * each entry's own RecipeID.
 */
using System.Collections;
using System.Collections.Generic;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.NewBrewing.Data.BrewingHistory
{
    /// <summary>
    /// The brewing history of every recipe (by recipe ID), added to after each successful brewing before the
    /// success event, and saved with the game.
    /// </summary>
    public static class BrewingHistoryDataHandler
    {
        private const string BREWING_HISTORY_SAVE_KEY = "System_Brewing_History";

        /// <summary>
        /// Recipes that have never been brewed have no entry here.
        /// </summary>
        private static readonly Dictionary<string, BrewingHistoryData> _histories = new Dictionary<string, BrewingHistoryData>();
        private static OrderableOperation _saveOperation;
        private static OrderableOperation _loadOperation;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _histories.Clear();

            // When statics are reset again, the previous pair of operations is unregistered first
            // so the handlers are not registered twice.
            if (_saveOperation != null)
                SaveOperationHandler.UnregisterOperationToEvent(_saveOperation, _loadOperation);

            // Before the encyclopedia loads, which reads the history through its tasks.
            _saveOperation = new OrderableOperation(Save, OrderableOperation.PredefinedOrder.Recipe, OrderableOperation.Priority.High);
            _loadOperation = new OrderableOperation(Load, OrderableOperation.PredefinedOrder.Recipe, OrderableOperation.Priority.High);
            SaveOperationHandler.RegisterOperationToEvent(_saveOperation, _loadOperation);
        }

        /// <summary>
        /// The history of the recipe; null when it was never brewed.
        /// </summary>
        public static BrewingHistoryData GetBrewingHistoryData(string recipeID)
        {
            // A null ID is checked before lookup, because a Dictionary throws on a null key.
            return recipeID != null && _histories.TryGetValue(recipeID, out var data) ? data : null;
        }

        public static void ApplyBrewingResult(string recipeID, int score, int quantity)
        {
            // A result without a recipe ID is dropped and not recorded.
            if (string.IsNullOrEmpty(recipeID))
                return;

            if (!_histories.TryGetValue(recipeID, out var data))
                _histories[recipeID] = data = new BrewingHistoryData(recipeID);

            data.Apply(score, quantity);
        }

        private static IEnumerator Save()
        {
            // Only the values are written; on load the keys are rebuilt from each entry's
            // RecipeID.
            SaveFunction.Save(BREWING_HISTORY_SAVE_KEY, new List<BrewingHistoryData>(_histories.Values));
            yield break;
        }

        private static IEnumerator Load()
        {
            // Cleared first, so nothing from the previous session remains, and a save without this
            // key leaves the history empty.
            _histories.Clear();
            if (SaveFunction.Load(BREWING_HISTORY_SAVE_KEY, out List<BrewingHistoryData> list) && list != null)
            {
                foreach (var data in list)
                {
                    // Entries that are null or have no ID are skipped; if two entries share a
                    // RecipeID, the later one wins.
                    if (data != null && !string.IsNullOrEmpty(data.RecipeID))
                        _histories[data.RecipeID] = data;
                }
            }

            yield break;
        }
    }
}
