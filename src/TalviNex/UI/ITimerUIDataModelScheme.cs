using UnityEngine;

namespace TalviNex.UI
{
    /// <summary>
    /// What a manufacture timer's display shows: how far the work is (0 to 1), what goes in, what comes out and
    /// how many.
    /// </summary>
    public interface ITimerUIDataModelScheme
    {
        float Progress { get; }
        Sprite IngredientItemSprite { get; }
        Sprite ResultItemSprite { get; }
        int OutputItemQuantity { get; }
    }
}
