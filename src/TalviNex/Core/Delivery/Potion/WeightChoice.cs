/*
 * Picks one PotionDeliveryData from a pool at random, restricted to the selected themes and
 * weighted by difficulty. Each difficulty's configured weight is split evenly across its matching
 * entries.
 */
using UnityEngine;
using System;
using System.Linq;
using MackySoft.Choice;
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.LevelTheme;

namespace TalviNex.Core.Delivery.Potion
{
    [Serializable]
    public class WeightChoice : IChoiceLogic
    {
        [SerializeField, EnumFlags, AllowNesting, Label("테마")]
        private LevelThemeType _themes;

        [SerializeField]
        private List<WeightWithDifficulty> _weights = new();

        PotionDeliveryData IChoiceLogic.Choose(IReadOnlyList<PotionDeliveryData> dataPool)
        {
            return dataPool.Where(x => _themes.HasFlag(x.LevelThemeType))
                .ToWeightedSelector(
                    arg =>
                    {
                        // The count is at least 1 because the entry being weighed matches the same
                        // filter itself.
                        int sameDifficultyPotionCount = dataPool.Count(x => _themes.HasFlag(x.LevelThemeType) && x.Difficulty == arg.Difficulty);

                        // The division spreads a difficulty's weight evenly. For example, a weight
                        // of 0.6 across 3 matching entries gives each 0.2, so the difficulty's
                        // total stays 0.6. A difficulty missing from the list gets weight 0.
                        return (_weights.Find(diff => diff._difficulty == arg.Difficulty)?._weight ?? 0) / sameDifficultyPotionCount;
                    })
                .SelectItemWithUnityRandom();
        }

        [Serializable]
        private class WeightWithDifficulty
        {
            /// <summary>
            /// The weights are relative between difficulties and do not need to add up to 1.
            /// </summary>
            [SerializeField, Range(0, 1), AllowNesting, Label("가중치")]
            internal float _weight;

            [SerializeField, AllowNesting, Label("난이도")]
            internal PotionDeliveryDifficulty _difficulty;
        }
    }
}
