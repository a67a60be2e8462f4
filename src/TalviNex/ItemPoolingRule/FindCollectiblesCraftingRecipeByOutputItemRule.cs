/*
 * Turns each input item into the recipe item of its crafting recipe, and skips input items that
 * have no recipe. The output is made of recipe items rather than the input items. Because the
 * query uses yield, the lookup runs only when the result is enumerated.
 */
using TalviNex.Core.CollectiblesCraftingSystem;
using TalviNex.Core.ContentDatabase;
////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using Object = UnityEngine.Object;
////////////////////////////////////////////////////////////////////////////

namespace TalviNex.ItemPoolingRule
{
    [Serializable]
    public class FindCollectiblesCraftingRecipeByOutputItemRule : ItemPoolingRuleBase
    {
        ////////////////////////////////////////////////////////////////////////
        protected override IEnumerable<ItemDefinition> QueryFilteredItemDefinitions(IEnumerable<ItemDefinition> input)
        {
            foreach (var item in input)
            {
                // Two input items that share one recipe yield its recipe item twice.
                if (CollectiblesCraftingSystemManager.TryGetRecipeData(item, out var data, false))
                    yield return data.RecipeItem;
            }
        }
    }
}
