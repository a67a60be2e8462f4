/*
 * Names crafting-recipe items after the item they produce, by filling a localized template with
 * the output item's display name. GetItemName checks a static dictionary keyed by item ID and, on
 * a miss, builds arguments from the recipe table through FetchFormatData. The output name is
 * recomputed through the default inventory naming rule whenever the arguments are evaluated. Any
 * failure falls back to the caller's localized name.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Core.DataAsset.StringFormatters
{
    [CreateAssetMenu(menuName = "TalviNex/리소스/CollectiblesCraftingRecipeItemStringFormatterAsset", order = -200)]
    public class CollectiblesCraftingRecipeItemStringFormatterAsset : ItemStringFormatterAsset
    {
        private class Arguments : ArgumentsBase<Arguments>
        {
            [Alias("outputItem")]
            public string OutputItemName;
            /// <summary>
            /// Holding the definition lets the output name be recomputed at evaluation time instead
            /// of being stored once.
            /// </summary>
            public ItemDefinition OutputItemDefinition;

            public override IEnumerable<Parameter> IterateImmutableValues()
            {
                yield break;
            }

            public override IEnumerable<Parameter> IterateDynamicValues()
            {
                // Assigning the field here means it always holds the most recently evaluated name.
                OutputItemName = InventoryPredefinedRule.Default.GetItemName(OutputItemDefinition);
                yield return Parameter.Aliased(nameof(OutputItemName), OutputItemName);
            }
        }
        private static Dictionary<uint, Arguments> _argumentCaches;

        [SerializeField]
        public LocalizedString NameFormatTemplate;

        /// <summary>
        /// Same reset as in the other formatters: the dictionary is created if needed and always
        /// emptied before the first scene.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            if(_argumentCaches == null)
            {
                _argumentCaches = new Dictionary<uint, Arguments>();
            }
            _argumentCaches.Clear();
        }
        
        public override string GetItemName(ItemDefinition itemDefinition, string localizedName)
        {
            if(!itemDefinition)
            {
                return string.Empty;
            }

            if (!_argumentCaches.TryGetValue(itemDefinition.ID, out var arguments))
            {
                arguments = FetchFormatData(itemDefinition);

                // Null results are not stored, so an item with no matching recipe is looked up
                // again on every call.
                if (arguments != null)
                {
                    _argumentCaches.Add(itemDefinition.ID, arguments);
                }
            }
            
            if (arguments == null)
            {
                return localizedName;
            }
            
            // An empty template result falls back to the caller's name.
            var result = NameFormatTemplate.GetLocalizedStringSafe(arguments.Evaluated);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return localizedName;
        }

        private Arguments FetchFormatData(ItemDefinition itemDefinition)
        {
            var db = ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>();
            // A missing recipe table is treated the same as a missing recipe.
            if(db == null)
            {
                return null;
            }
            
            // The item is matched as the recipe's own item, not as its output. A recipe with no
            // output cannot be named.
            if(!db.TryGetRecipeByRecipeItem(itemDefinition, out var recipeData) || recipeData.Output == null)
            {
                return null;
            }

            return new Arguments
            {
                OutputItemDefinition = recipeData.Output
            };
        }
    }
}
