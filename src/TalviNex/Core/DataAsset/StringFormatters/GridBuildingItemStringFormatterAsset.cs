/*
 * Builds display names for grid-building items in the inventory system. GetItemName gets an
 * Arguments set for the item and formats it through a localized name template. FetchFormatData
 * builds that set from the item's PropID attribute, the prop database, the building info and
 * workbench tables, and reform data. Whenever data is missing or the template gives an empty
 * result, the name passed in is returned. Descriptions pass through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.Core.Reform;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.Localization;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;

namespace TalviNex.Core.DataAsset.StringFormatters
{
    [CreateAssetMenu(menuName = "TalviNex/리소스/GridBuildingItemStringFormatterAsset", order = -200)]
    public class GridBuildingItemStringFormatterAsset : ItemStringFormatterAsset
    {
        /// <summary>
        /// Holds the values exposed to the name template. The fixed values are set when the set is
        /// built, while Theme and SubCategory are resolved again each time they are iterated.
        /// </summary>
        private class Arguments : ArgumentsBase<Arguments>
        {
            public LocalizedString NameFormatTemplate;
            
            [Alias("propID")] public string PropID;
            [Alias("propID_{0}")] public string[] SegmentedPropID;
            
            [Alias("theme")] public LocalizedString Theme;
            [Alias("category")] public LocalizedString SubCategory;

            [Alias("level")] public int WorkbenchLevel;

            [Alias("fishName")] public string FishName;

            [Alias("reform")] public string ReformedSuffix;
            
            
            
            public string GetLocalizedString()
            {
                return NameFormatTemplate.GetLocalizedStringSafe(Evaluated);
            }


            public override IEnumerable<Parameter> IterateImmutableValues()
            {
                yield return Parameter.Aliased("PropID", PropID);

                // Always yields exactly ten segment parameters, for indices 0 to 9. A PropID with
                // fewer segments gets empty strings for the rest, and segments after the tenth are
                // not exposed.
                for (int i = 0; i < 10; i++)
                {
                    var key = string.Format(ToAlias(nameof(SegmentedPropID)), i);
                    var value = SegmentedPropID.ElementAtOrDefault(i) ?? string.Empty;
                    
                    yield return Parameter.Default(key, value);
                }
                yield return Parameter.Aliased("WorkbenchLevel", WorkbenchLevel);
                yield return Parameter.Aliased("FishName", FishName);
                yield return Parameter.Aliased("ReformedSuffix", ReformedSuffix);
            }

            public override IEnumerable<Parameter> IterateDynamicValues()
            {
                yield return Parameter.Aliased("Theme", Theme.GetLocalizedStringSafe());
                yield return Parameter.Aliased("SubCategory", SubCategory.GetLocalizedStringSafe());
            }
            
            
        }
        [SerializeField] public LocalizedString Description;
        
        /// <summary>
        /// Keyed by ItemDefinition.ID and read only in play mode.
        /// </summary>
        private static Dictionary<uint, Arguments> _argumentCaches;
        
        /// <summary>
        /// Runs when play mode starts. It creates the static cache if it is null and empties any
        /// entries left from an earlier session.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterAssembliesLoaded)]
        static void Initialize()
        {
            _argumentCaches ??= new Dictionary<uint, Arguments>();
            _argumentCaches.Clear();
        }
        
        public override string GetItemName(ItemDefinition itemDefinition, string localizedName)
        {
            if (!itemDefinition)
            {
                return string.Empty;
            }

            // The isPlaying check short-circuits first, so the dictionary is never read outside
            // play mode. In the editor, every call rebuilds the arguments.
            if (Application.isPlaying == false || !_argumentCaches.TryGetValue(itemDefinition.ID, out var args))
            {
                args = FetchFormatData(itemDefinition);
            }
            
            if (args == null)
            {
                return localizedName;
            }

            // An empty template result is treated like no result, so the caller's localizedName is
            // returned instead.
            if (args.GetLocalizedString() is {} localized && string.IsNullOrEmpty(localized) == false)
            {
                return localized;
            }
            
            return localizedName;
        }

        /// <summary>
        /// Returns null when the item lacks a PropID attribute or the prop database has no valid
        /// asset for it. GetItemName then falls back to the plain name.
        /// </summary>
        private Arguments FetchFormatData(ItemDefinition itemDefinition)
        {
            if (!itemDefinition.TryGetAttributeValue("PropID", out string propID))
            {
                return null;
            }

            if (!PropDatabase.TryGet(propID, out GridBuildingAsset asset) || !asset)
            {
                return null;
            }



            var contentDatabase = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();
            var workbenchTable = ContentDatabaseHandler.GetTable<WorkbenchTableAsset>();
            var theme = contentDatabase.GetThemeInfo(asset.ThemeGuid);
            var subCategory = contentDatabase.GetSubCategoryInfo(asset.SubCategoryGUID);

            // A prop without workbench stats gets -1 as its level.
            var reform = workbenchTable.TryGetStats(propID, out var workbenchInfoArgs) ? workbenchInfoArgs.StatsMetadata.DisplayLevel : -1;

            var reformedSuffix = string.Empty;
            // The "*" suffix marks an item that has a color reform entry but is not the source
            // item.
            if (ReformSystem.TryGetColumn(itemDefinition.ID, out ColorReformDataColumns colorReformData, out _) && !colorReformData.IsSourceItem)
            {
                reformedSuffix = "*";
            }

            // Template precedence: the theme's override for this subcategory, then the
            // subcategory's own template, then the table default if the result is null or empty.
            var nameFormatTemplate = theme.GetNameFormatOverride(subCategory.GUID) ?? subCategory.NameFormatTemplate;
            if (nameFormatTemplate is null || nameFormatTemplate.IsEmpty)
            {
                nameFormatTemplate = contentDatabase.DefaultItemNameFormatTemplate;
            }

            string fishName = string.Empty;
            var segmentedPropID = propID.Split('_', System.StringSplitOptions.RemoveEmptyEntries) ;
            
            // Example: "Prop_Fish_Salmon_Big" splits to [Prop, Fish, Salmon, Big]. Taking three
            // segments from "Fish" gives Fish, Salmon, Big, and since the last is not "Unique" the
            // name is "Fish_Salmon". "Prop_Fish_Salmon_Unique" keeps all three segments, and
            // "Prop_Fish" yields just "Fish".
            int fishIndex = System.Array.IndexOf(segmentedPropID, "Fish");
            if (fishIndex != -1)
            {
                var segmentedFishName = segmentedPropID.Skip(fishIndex).Take(3);
                if (segmentedFishName.Count() == 3 && segmentedFishName.LastOrDefault() != "Unique")
                {
                    segmentedFishName = segmentedFishName.Take(2);
                }

                fishName = string.Join('_', segmentedFishName);
            }
            
            
            return new Arguments()
            {
                NameFormatTemplate = nameFormatTemplate,
                PropID = propID,
                SegmentedPropID = segmentedPropID,
                Theme = theme.LocalizedName,
                SubCategory = subCategory.LocalizedName,
                WorkbenchLevel = reform,
                FishName = fishName,
                ReformedSuffix = reformedSuffix
            };
        }

        /// <summary>
        /// The serialized Description field is not consulted here.
        /// </summary>
        public override string GetItemDescription(ItemDefinition itemDefinition, string localizedDescription)
        {
            return localizedDescription;
        }
    }
}
