/*
 * Serializable goal descriptions for the three brewing phases, sharing an empty abstract base
 * type. Fire control targets a fire level, ladle stirring a direction and stir count, and
 * ingredient selection a set of item definitions.
 */
using System;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Brewing.Data.GoalData
{
    public abstract class BrewingPhaseGoalData
    {
    }

    [Serializable]
    public class FireControlPhaseGoalData : BrewingPhaseGoalData
    {
        /// <summary>
        /// Range limits only inspector input to 1 through 5; code cannot set the value because the
        /// setter is private.
        /// </summary>
        [field: SerializeField, Range(1, 5)]
        public int FireLevel { get; private set; }
    }


    [Serializable]
    public class LadleStirPhaseGoalData : BrewingPhaseGoalData
    {
        [field: SerializeField]
        public LadleDirection GoalDirection { get; private set; }

        /// <summary>
        /// Stored as a uint, and inspector input is limited to 1 through 5.
        /// </summary>
        [field: SerializeField, Range(1, 5)]
        public uint StirCount { get; private set; }

        public enum LadleDirection
        {
            [InspectorName("시계 방향")]
            ClockWise,

            [InspectorName("반시계 방향")]
            CounterClockWise,
        }

    }

    [Serializable]
    public class IngredientSelectPhaseGoalData : BrewingPhaseGoalData
    {
        /// <summary>
        /// Unlike the other goal properties, this setter is public, so code can replace the array
        /// after loading.
        /// </summary>
        [field: SerializeField]
        public ItemDefinition[] Ingredients { get; set; }
    }
}
