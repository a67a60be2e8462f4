using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.GridBuildingSystem;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    /// <summary>
    /// Base of the info panels of items that are placeable props: finds the prop of the item and shows its
    /// theme and category; subclasses add what is particular to their kind of prop.
    /// </summary>
    public abstract class PropItemInfoUIViewBase : AdditionalItemInfoUIView
    {
        [SerializeField] private TextMeshProUGUI _themeTextView;
        [SerializeField] private TextMeshProUGUI _categoryTextView;

        protected bool TryGetPropAsset(out IGridBuildingAsset propAsset)
        {
            propAsset = null;
            return _targetItemDefinition != null && PropDatabase.TryGet(_targetItemDefinition, out propAsset) && propAsset != null;
        }

        protected void SetPropInformation(IGridBuildingAsset propAsset)
        {
            var infoTable = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();
            if (!infoTable || propAsset == null)
                return;

            if (_themeTextView)
                _themeTextView.text = infoTable.GetThemeInfo(propAsset.ThemeGuid)?.LocalizedName.GetLocalizedStringSafe() ?? string.Empty;
            if (_categoryTextView)
                _categoryTextView.text = infoTable.GetSubCategoryInfo(propAsset.SubCategoryGUID)?.LocalizedName.GetLocalizedStringSafe() ?? string.Empty;
        }
    }
}
