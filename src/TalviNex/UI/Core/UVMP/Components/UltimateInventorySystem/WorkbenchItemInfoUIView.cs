/*
 * Fills a workbench prop's info panel when it opens. If the prop-asset lookup fails, the panel
 * closes. Otherwise it shows the prop details and then the workbench's level and option badges,
 * read from the workbench table by the item definition's name.
 */
using Opsive.UltimateInventorySystem.UI.Item.Objects;
using Opsive.UltimateInventorySystem.UI.Item.Objects.DataBinds;
using Opsive.UltimateInventorySystem.UI.Item.Objects.Views;
using Opsive.UltimateInventorySystem.UI.Panels.Inventory;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.GridBuildingSystem;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;
using TextMeshProUGUI = TMPro.TextMeshProUGUI;
using static TalviNex.Core.ContentDatabase.ContentDatabaseHandler;
using UnityObject = UnityEngine.Object;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    public class WorkbenchItemInfoUIView : PropItemInfoUIViewBase
    {
        [SerializeField] TextMeshProUGUI _levelTextView;
        [SerializeField] GameObject _highQuantityOptionView;
        [SerializeField] GameObject _additionalOperationOptionView;
        [SerializeField] GameObject _highSpeedOptionView;
        [SerializeField] GameObject _noOptionsView;
        protected override void OnOpen()
        {
            base.OnOpen();
            if(TryGetPropAsset(out var PropAsset) == false) 
            {
                Close();
                return;
            }
            SetPropInformation(PropAsset);
            SetManufactureInformation();
        }

        private void SetManufactureInformation()
        {
            // The table is fetched through the statically imported content-database handler.
            var workbenchTable = GetTable<WorkbenchTableAsset>();

            // If no stats exist for this name, the level text and all four option views keep
            // whatever state they already had.
            if (workbenchTable.TryGetStats(_targetItemDefinition.name, out var results))
            {
                var metadata = results.StatsMetadata;
                _levelTextView.text = $"Lv. {metadata.DisplayLevel}";
                _highSpeedOptionView.SetActive(metadata.HasHighSpeed);
                _highQuantityOptionView.SetActive(metadata.HasHighQuantity);
                _additionalOperationOptionView.SetActive(metadata.HasAdditionalOperation);
                // This placeholder shows only when all three options are off. For example,
                // HasHighSpeed alone turns on the speed badge and hides the placeholder.
                _noOptionsView.SetActive(metadata.HasHighSpeed == false && metadata.HasHighQuantity == false && metadata.HasAdditionalOperation == false);
            }
        }
    }
}
