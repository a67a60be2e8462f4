using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MackySoft.Choice;
using NaughtyAttributes;
using TalviNex.LevelTheme;

namespace TalviNex.Core.Delivery.Potion
{
    [System.Serializable]
    public class UniformChoice : IChoiceLogic
    {
        [SerializeField, EnumFlags, AllowNesting, Label("테마")]
        private LevelThemeType _themes;

        [SerializeField, EnumFlags, AllowNesting, Label("난이도")]
        internal PotionDeliveryDifficulty _difficulties;

        PotionDeliveryData IChoiceLogic.Choose(IReadOnlyList<PotionDeliveryData> dataPool)
        {
            // HasFlag needs every selected theme and difficulty flag to be set on the entry; the
            // matching entries are then picked with equal weight.
            return dataPool.Where(x => x.LevelThemeType.HasFlag(_themes) && x.Difficulty.HasFlag(_difficulties))
                .ToWeightedSelector(x => 1)
                .SelectItemWithUnityRandom();
        }
    }
}
