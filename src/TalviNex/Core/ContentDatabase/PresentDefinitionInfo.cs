using System;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// How much a character likes one item given as a present.
    /// </summary>
    [Serializable]
    public class PresentDefinitionInfo
    {
        public ItemDefinition ItemDefinition;
        public PresentRank PresentRank = PresentRank.Neutral;

        /// <summary>
        /// Not listed in the villager's note (and not needed to complete it).
        /// </summary>
        public bool HideFromUI;
    }
}
