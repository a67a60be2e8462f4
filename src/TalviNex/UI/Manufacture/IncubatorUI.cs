/*
 * Opens the incubator screen in a mode chosen by its current progression state. The machine spec
 * is pushed into the model first. An idle incubator refreshes the UI and shows recipe selection.
 * Any other state rebuilds the output detail view for the running recipe, using the same lock
 * checker.
 */
using JetBrains.Annotations;
using TalviNex.Manufacture;
using TalviNex.Manufacture.Module.Progression;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex.UI.Manufacture
{
    public class IncubatorUI : ManufactureUI
    {
        //Setup 前に初期設定が必要なデータ
        
        public IncubatorStateInfo IncubatorStateInfo;
        
        public UnityAction OnCancelRequested;
        
        public override void OpenInternal()
        {
            gameObject.SetActive(true);
            // The spec is applied before any menu opens, so views built below read the current
            // machine's spec.
            if (_manufactureModel is IncubatorModel incubatorModel)
            {
                incubatorModel.SetMachineSpec(IncubatorStateInfo.MachineSpec);
            }
            // An idle incubator opens recipe selection; any other state shows the running
            // recipe's output.
            if (IncubatorStateInfo.State == ManufactureProgressionState.Idle)
            {
                UpdateUI();
                _recipeSelectMenu.Open();
            }
            else
            {
                _outputDetailedViewMenu.ReSetup(new ManufactureUICraftRecipeDataModel(
                    IncubatorStateInfo.CurrentRecipe,
                    _lockChecker));
                // Only the incubator-specific view gets the state info, and it must be set before
                // UpdateViewAsCurrentState renders from it.
                if (_outputDetailedViewMenu is IncubatorOutputDetailedViewMenu incubatorOutputDetailedViewMenu)
                {
                    incubatorOutputDetailedViewMenu.SetIncubatorStateInfo(IncubatorStateInfo);
                    incubatorOutputDetailedViewMenu.UpdateViewAsCurrentState();
                }
                _outputDetailedViewMenu.Open();
            }
        }
    }
}
