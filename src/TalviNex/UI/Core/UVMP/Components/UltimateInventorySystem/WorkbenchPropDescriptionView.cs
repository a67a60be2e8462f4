/*
 * Extra info panel for workbench items: on open it fetches the item's stats from the workbench
 * table by definition name and shows the display level plus which of three options the item has.
 */
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.UI.Core.UVMP.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.Serialization;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    [MovedFrom(true, null, null, "ManufactureMachineDescriptionView")]
    public class WorkbenchPropDescriptionView : AdditionalItemInfoUIView
    {
        [SerializeField][FormerlySerializedAs("_maufactureMachineLevelTextView")]
        private TextMeshProUGUI _levelTextView;
        [SerializeField][FormerlySerializedAs("_largeCapacityOptionView")]
        private GameObject _highQuantityOptionView;
        [SerializeField]
        private GameObject _additionalOperationOptionView;
        [SerializeField][FormerlySerializedAs("_speedUpOptionView")]
        private GameObject _highSpeedOptionView;
        [SerializeField]
        private GameObject _noOptionsView;

        protected override void OnOpen()
        {
            base.OnOpen();
            SetManufactureInformation(_targetItemDefinition);
        }

        private void SetManufactureInformation(Opsive.UltimateInventorySystem.Core.ItemDefinition itemDefinition)
        {
            // When no stats exist, every view keeps whatever it showed for the previous item.
            if (ContentDatabaseHandler.GetTable<WorkbenchTableAsset>().TryGetStats(itemDefinition.name, out var stats))
            {
                var metadata = stats.StatsMetadata;
                _levelTextView.text = $"Lv. {metadata.DisplayLevel}";
                _highSpeedOptionView.SetActive(metadata.HasHighSpeed);
                _highQuantityOptionView.SetActive(metadata.HasHighQuantity);
                _additionalOperationOptionView.SetActive(metadata.HasAdditionalOperation);
                // Shows only when all three flags are false; high speed alone, for example, shows
                // that option and hides this view.
                _noOptionsView.SetActive(!metadata.HasHighSpeed && !metadata.HasHighQuantity && !metadata.HasAdditionalOperation);
            }
        }
    }
}
