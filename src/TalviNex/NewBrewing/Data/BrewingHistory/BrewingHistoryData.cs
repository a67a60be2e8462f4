using System;
using UnityEngine;

namespace TalviNex.NewBrewing.Data.BrewingHistory
{
    /// <summary>
    /// What the player has brewed of one recipe: the scores added up over the brewings, how many brewings and
    /// potions, and the best score.
    /// </summary>
    [Serializable]
    public class BrewingHistoryData
    {
        public string RecipeID;
        public int AccumulatedScore;
        public int BrewingCount;
        public int BrewedQuantity;
        public int BestScore;

        public BrewingHistoryData()
        {
        }

        public BrewingHistoryData(string recipeID)
        {
            RecipeID = recipeID;
        }

        public void Apply(int score, int quantity)
        {
            AccumulatedScore += score;
            BrewingCount++;
            BrewedQuantity += Mathf.Max(0, quantity);
            BestScore = Mathf.Max(BestScore, score);
        }
    }
}
