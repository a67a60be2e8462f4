using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// A character's present preferences with the general ones merged in: which items count as presents at all
    /// (ItemFilter) and the rank of each item and category.
    /// </summary>
    public class PresentData
    {
        public ItemFilter ItemFilter { get; }
        public List<PresentCategoryInfo> PresentCategoryInfos { get; }
        public List<PresentDefinitionInfo> PresentDefinitionInfos { get; }

        public PresentData(ItemFilter itemFilter, List<PresentCategoryInfo> presentCategoryInfos, List<PresentDefinitionInfo> presentDefinitionInfos)
        {
            ItemFilter = itemFilter;
            PresentCategoryInfos = presentCategoryInfos ?? new List<PresentCategoryInfo>();
            PresentDefinitionInfos = presentDefinitionInfos ?? new List<PresentDefinitionInfo>();
        }

        /// <summary>
        /// The info of the item listed under its own name (not through its category).
        /// </summary>
        public bool TryGetPresentDefinitionInfos(string itemName, out PresentDefinitionInfo presentDefinitionInfo)
        {
            presentDefinitionInfo = PresentDefinitionInfos.Find(x => x.ItemDefinition != null && x.ItemDefinition.name == itemName);
            return presentDefinitionInfo != null;
        }

        /// <summary>
        /// The item's own rank, else the rank of the first category that holds it, else Neutral.
        /// </summary>
        public PresentRank GetPresentRank(ItemDefinition itemDefinition)
        {
            if (itemDefinition == null)
                return PresentRank.Neutral;

            var definitionInfo = PresentDefinitionInfos.Find(x => x.ItemDefinition == itemDefinition);
            if (definitionInfo != null)
                return definitionInfo.PresentRank;

            var categoryInfo = PresentCategoryInfos.Find(x => x.ItemCategory != null && x.ItemCategory.InherentlyContains(itemDefinition));
            return categoryInfo?.PresentRank ?? PresentRank.Neutral;
        }
    }
}
