/*
 * Shows a color swatch for an item in the reform UI. It hides itself when the item cannot be
 * color-reformed. Otherwise it finds the item's color variation through the reform tables and
 * tints an image. Two content tables are loaded on first use and kept in fields. Magenta with no
 * sprite flags missing settings or variation info, and white on the default sprite means a source
 * item or absent color data.
 */
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.Reform;
using TalviNex.UI.Core.UVMP;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ItemDefinition = Opsive.UltimateInventorySystem.Core.ItemDefinition;

namespace TalviNex.UI.Reform
{
    public class ReformColorIconUIView : UIView
    {
        /// <summary>
        /// Fetched on the first call that passes the active check, then reused on later calls.
        /// </summary>
        private ReformTypeSettingsDataTableAsset _reformTypeSettingsDataTableAsset;
        private ColorVariationDataTableAsset _colorVariationDataTableAsset;

        [SerializeField] private ColorVariationType _colorVariationType;
        [SerializeField] private Image _colorIconView;
        public void SetColorIcon(ItemDefinition itemDefinition)
        {
            // Unity's bool conversion treats a null or destroyed definition as false, so the view
            // hides and nothing below runs.
            bool isActive = itemDefinition && ReformSystem.IsColorReformableItem(itemDefinition.DefaultItem);
            gameObject.SetActive(isActive);

            if (!isActive)
                return;

            if (!_reformTypeSettingsDataTableAsset)
                _reformTypeSettingsDataTableAsset = ContentDatabaseHandler.GetTable<ReformTypeSettingsDataTableAsset>();

            if (!_colorVariationDataTableAsset)
                _colorVariationDataTableAsset = ContentDatabaseHandler.GetTable<ColorVariationDataTableAsset>();

            ReformTypeSettingsDataTableAsset.SettingsData settingsData;

            // Without a Color settings row there are no picker sprites to use, so the icon is
            // cleared and tinted magenta.
            if (!_reformTypeSettingsDataTableAsset.TryGetSettingsDataByType(ReformType.Color, out settingsData))
            {
                _colorIconView.sprite = null;
                _colorIconView.color = Color.magenta;

                return ;
            }

            // Items with no color reform row, or that are the source item themselves, get the
            // plain default picker sprite.
            if (!ReformSystem.TryGetColumn(itemDefinition.ID, out ColorReformDataColumns colorReformDataColumns,
                out ReformDataTableBase<ColorReformDataColumns> colorReformDataTable) || colorReformDataColumns.IsSourceItem)
            {
                _colorIconView.sprite = settingsData.PickerDefaultSprite;
                _colorIconView.color = Color.white;

                return ;
            }

            // Variation entries live on the source item's row, so the lookup moves there before
            // searching for this item's ID.
            colorReformDataColumns = colorReformDataTable.GetSourceKeyColumns(colorReformDataColumns);

            ColorVariationInfo colorVariationInfo = colorReformDataColumns.ColorVariationInfos.FirstOrDefault(x => x.VariationItemKey == itemDefinition.ID);

            if (colorVariationInfo == null)
            {
                _colorIconView.sprite = null;
                _colorIconView.color = Color.magenta;

                return;
            }

            ColorVariationData colorVariationData;

            // The variation type set in the Inspector picks which color record is used; a hit
            // tints the fallback sprite with its representative color.
            if (_colorVariationDataTableAsset.TryGetColorVariationData(colorVariationInfo.ColorVariationKey,
                    _colorVariationType, out colorVariationData))
            {
                _colorIconView.sprite = settingsData.PickerFallbackSprite;
                _colorIconView.color = colorVariationData.RepresentativeColor;
            }
            else
            {
                _colorIconView.sprite = settingsData.PickerDefaultSprite;
                _colorIconView.color = Color.white;
            }
        }
    }
}
