using System;
using TalviNex.Core.Delivery.Potion;
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The quest data of a potion delivery quest: a quest's data plus the theme and difficulty of its delivery,
    /// by which the delivery quest list groups and orders its entries.
    /// </summary>
    [Serializable]
    public class DeliveryQuestData : QuestData
    {
        [field: SerializeField] public LevelThemeType LevelThemeType { get; set; }
        [field: SerializeField] public PotionDeliveryDifficulty Difficulty { get; set; }
    }
}
