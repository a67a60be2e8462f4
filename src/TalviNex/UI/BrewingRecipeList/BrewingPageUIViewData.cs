/*
 * Data handed to the brewing page. BrewingCrafterUIData holds what a workbench supplies, and
 * BrewingPageUIContextData extends it with the page's selection state so the page can be reopened
 * with the same context later.
 */
using System.Collections.ObjectModel;
using Cinemachine;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Workbench;
using UnityEngine;

namespace TalviNex.UI.BrewingRecipeList
{
    public class BrewingCrafterUIData : IUIData
    {
        public GameObject BrewingFlowHandler;
        public CinemachineVirtualCameraBase VirtualCamera;
        public CinemachineBlenderSettings BlenderSettings;
        public ReadOnlyCollection<string> ImportantRecipeNames;
        public string PropID;
        public PotWorkbenchStatsData StatsData;
        public WorkbenchStatsMetadata StatsMetadata;
    }
    public class BrewingPageUIContextData : BrewingCrafterUIData
    {
        public int SelectedRecipeIndex;
        public int CategoryIndex;
        /// <summary>
        /// When true, BrewingPageUIViewModel opens the information page for SelectedBrewingRecipe
        /// instead of the recipe list.
        /// </summary>
        public bool IsRecipeTargeted;
        public BrewingRecipe SelectedBrewingRecipe;
        public GameObject LastSelectedObject;
        public int BrewingCount = 1;
        public System.Action<BrewingPageUIContextData> ExitCallback;

        public BrewingPageUIContextData() {}

        /// <summary>
        /// Copies the seven crafter fields by assignment. The selection fields keep their defaults:
        /// indices 0, not targeted, null recipe and object, count 1, no exit callback.
        /// </summary>
        public BrewingPageUIContextData(BrewingCrafterUIData uiData)
        {
            BrewingFlowHandler = uiData.BrewingFlowHandler;
            VirtualCamera = uiData.VirtualCamera;
            BlenderSettings = uiData.BlenderSettings;
            ImportantRecipeNames = uiData.ImportantRecipeNames;
            PropID = uiData.PropID;
            StatsData = uiData.StatsData;
            StatsMetadata = uiData.StatsMetadata;
        }
    }
}
