/*
 * Gives grid-building events a shared filter. A derived event passes a prop ID to Call, which
 * tests it against the one condition chosen by _checkType and runs _calls only on a match. The
 * sub-category and theme checks look the prop up in PropDatabase. The main-category check also
 * maps the prop's sub-category to its main category through the GridBuildingInfoTableAsset content
 * table. ShowIf makes the inspector show only the field that belongs to the selected check.
 */
using GameplayIngredients;
using GameplayIngredients.Events;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex
{
    public abstract class GridBuildingEventBase : EventBase
    {
        /// <summary>
        /// Unity serializes this enum by its number, so reordering or renumbering members changes
        /// which check already-saved components use.
        /// </summary>
        protected enum CheckType
        {
            PropID,
            PropIDContains,
            MainCategory,
            SubCategory,
            Theme,
            NoCondition = 5
        }
        
        [SerializeField] protected CheckType _checkType;

        [SerializeField] [ShowIf(nameof(_checkType), CheckType.PropID)] [GridBuildingAssetSelector]
        protected string _matchedPropID;

        [SerializeField] [ShowIf(nameof(_checkType), CheckType.PropIDContains)]
        protected string _containsPropID;

        [SerializeField] [ShowIf(nameof(_checkType), CheckType.MainCategory)] [GridBuildingMainCategorySelector(false)]
        protected string _matchedMainCategoryID;

        [SerializeField] [ShowIf(nameof(_checkType), CheckType.SubCategory)] [GridBuildingSubCategorySelector(false)]
        protected string _matchedSubCategoryID;

        [SerializeField] [ShowIf(nameof(_checkType), CheckType.Theme)] [GridBuildingThemeSelector]
        protected string _matchedThemeID;

        [SerializeField] protected Callable[] _calls;

        protected void Call(string propID)
        {
            bool matched = false;
            
            switch (_checkType)
            {
                case CheckType.NoCondition:
                    matched = true;
                    break;
                case CheckType.PropID:
                    // Ordinal comparison, so a prop ID that differs only in letter case does not
                    // match.
                    matched = propID == _matchedPropID;
                    break;

                case CheckType.PropIDContains:
                    // Case-sensitive substring test, so an empty _containsPropID matches every
                    // prop ID.
                    matched = propID.Contains(_containsPropID);
                    break;

                case CheckType.MainCategory:
                    // A prop ID missing from PropDatabase leaves matched false, here and in the
                    // two database checks below.
                    if (PropDatabase.TryGet(propID, out var asset))
                    {
                        var mainCategory = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().GetMainGUIDFromSub(asset.SubCategoryGUID);

                        matched = _matchedMainCategoryID == mainCategory;
                    }
                    break;

                case CheckType.SubCategory:
                    if (PropDatabase.TryGet(propID, out asset))
                    {
                        matched = _matchedSubCategoryID == asset.SubCategoryGUID;
                    }
                    break;

                case CheckType.Theme:
                    if (PropDatabase.TryGet(propID, out asset))
                    {
                        matched = _matchedThemeID == asset.ThemeGuid;
                    }
                    break;

                default:
                    break;
            }

            // The callables get no instigator, so the prop ID itself is not passed on.
            if (matched)
                Callable.Call(_calls);
        }
    }
}
