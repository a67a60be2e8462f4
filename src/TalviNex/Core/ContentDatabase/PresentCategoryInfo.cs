using System;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// How much a character likes the items of one category given as a present.
    /// </summary>
    [Serializable]
    public class PresentCategoryInfo
    {
        public ItemCategory ItemCategory;
        public PresentRank PresentRank = PresentRank.Neutral;
    }
}
