/*
 * Holds the data for a roaster's timer display: the start and end times on UnityEngine.Time.time,
 * the ingredient, the output item and its quantity. The public properties turn this data into a
 * progress fraction, item icons from InventoryPredefinedRule.Default, and a quantity. The fields
 * are internal, so code in the same assembly fills them in.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI;
using UnityEngine;

namespace TalviNex.Manufacture.Module
{
    /// <summary>
    /// A roaster's work: from start to end (UnityEngine.Time.time), the ingredient roasted and what it gives.
    /// </summary>
    public class RoasterTimerData : ITimerUIDataModelScheme
    {
        internal float _startTime;
        internal float _endTime;
        internal ItemDefinition _ingredientItem;
        internal ItemDefinition _outputItem;
        internal int _outputQuantity;

        /// <summary>
        /// InverseLerp clamps its result to 0 to 1; with start 10, end 30 and a current time of 15,
        /// the progress is 0.25. An end time that is not after the start time is shown as complete.
        /// </summary>
        public float Progress => _endTime > _startTime ? Mathf.InverseLerp(_startTime, _endTime, UnityEngine.Time.time) : 1f;
        /// <summary>
        /// Unity's object truth test yields no sprite when the item is null or missing.
        /// </summary>
        public Sprite IngredientItemSprite => _ingredientItem ? InventoryPredefinedRule.Default.GetItemIcon(_ingredientItem) : null;
        public Sprite ResultItemSprite => _outputItem ? InventoryPredefinedRule.Default.GetItemIcon(_outputItem) : null;
        public int OutputItemQuantity => _outputQuantity;
    }
}
