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
            // HasFlag needs the entry's theme and difficulty to be among the selected flags; the
            // matching entries are then picked with equal weight.
            return dataPool.Where(x => _themes.HasFlag(x.LevelThemeType) && _difficulties.HasFlag(x.Difficulty))
                .ToWeightedSelector(x => 1)
                .SelectItemWithUnityRandom();
        }
    }
}
