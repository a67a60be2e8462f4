/*
 * Builds display names for broomstick items by filling a localized template with the item's theme
 * name, its broomstick type name and a suffix that marks reformed copies. GetItemName looks for
 * arguments under the item ID in a static dictionary; when none are found, it builds them with
 * FetchFormatData. FetchFormatData reads the item's Theme and Type attributes and resolves them
 * against two content tables. If a lookup fails or the template resolves empty, the caller's
 * localized name is returned unchanged. Descriptions pass through untouched.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.Reform;
using UnityEngine;
using UnityEngine.Localization;


namespace TalviNex.Core.DataAsset.StringFormatters
{
    [CreateAssetMenu(menuName = "TalviNex/리소스/BroomstickItemStringFormatterAsset", order = -200)]
    public class BroomstickItemStringFormatterAsset : ItemStringFormatterAsset
    {
        private class Arguments : ArgumentsBase<Arguments>
        {
            [Alias("theme")]
            public LocalizedString Theme;

            [Alias("type")]
            public LocalizedString Type;

            [Alias("reform")]
            public string ReformedSuffix;

            public override IEnumerable<Parameter> IterateImmutableValues()
            {
                yield return Parameter.Aliased(nameof(ReformedSuffix), ReformedSuffix);
            }

            /// <summary>
            /// Theme and Type are resolved through GetLocalizedStringSafe each time the values are
            /// iterated, rather than when the arguments are built.
            /// </summary>
            public override IEnumerable<Parameter> IterateDynamicValues()
            {
                yield return Parameter.Aliased("Type", Type.GetLocalizedStringSafe());
                yield return Parameter.Aliased("Theme", Theme.GetLocalizedStringSafe());
            }
        }
        private static Dictionary<uint, Arguments> _argumentCaches;

        [SerializeField]
        public LocalizedString NameFormatTemplate;
            
        [SerializeField]
        public LocalizedString Description;

        /// <summary>
        /// Runs before the first scene loads so the static dictionary exists and starts empty. It
        /// is cleared even when it already exists because static state can survive between editor
        /// play sessions when domain reload is disabled.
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
            // A null or destroyed definition yields an empty string, not the caller's fallback
            // name.
            if(!itemDefinition)
            {
                return string.Empty;
            }

            if (!_argumentCaches.TryGetValue(itemDefinition.ID, out var arguments))
            {
                arguments = FetchFormatData(itemDefinition);
            }
            
            // Null means the theme or type data could not be resolved.
            if (arguments == null)
            {
                return localizedName;
            }
            
            // An empty result, for example when the template has no entry for the current locale,
            // falls back to the caller's name.
            var result = NameFormatTemplate.GetLocalizedStringSafe(arguments.Evaluated);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return localizedName;
        }

        private Arguments FetchFormatData(ItemDefinition itemDefinition)
        {
            var themeController = ContentDatabaseHandler.GetTable<BroomstickThemeDataTableAsset>();
            var broomstickController = ContentDatabaseHandler.GetTable<BroomstickDataTableAsset>();

            itemDefinition.TryGetAttributeValue<string>("Theme", out var themeString);
            itemDefinition.TryGetAttributeValue<BroomstickType>("Type", out var broomstickType);

            // A missing Theme attribute, an unknown theme key or a null row all abort formatting.
            if(string.IsNullOrEmpty(themeString)
               || !themeController.LookupTable.TryGetValue(themeString, out var themeColumn)
               || themeColumn == null)
            {
                return null;
            }

            if (!broomstickController.TryGetStatRecord(broomstickType, out var typeColumn))
            {
                return null;
            }

            var suffix = string.Empty;
            // An item found in the color reform table that is not marked as the source item gets
            // "*" through the reform alias. Source items and items outside the table get an empty
            // suffix.
            if(ReformSystem.TryGetColumn(itemDefinition.ID, out ColorReformDataColumns reformedCookie, out ReformDataTableBase<ColorReformDataColumns> _) && !reformedCookie.IsSourceItem)
            {
                suffix = "*";
            }
            
            return new Arguments
            {
                Theme = themeColumn.NameString,
                Type = typeColumn.NameString,
                ReformedSuffix = suffix
            };
        }

        public override string GetItemDescription(ItemDefinition itemDefinition, string localizedDescription)
        {
            return localizedDescription;
        }
    }
}
