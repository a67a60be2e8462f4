/*
 * Builds the collectibles-crafting catalogue page. On connect it reads the manager's registered
 * prop recipes, feeds their assets to the filter presenter, subscribes to category changes, pauses
 * the game and restores the last tabs. Each category change or RefreshUI rebuilds the slot list
 * through ProcessData. ProcessData filters by category and theme, maps recipes to slots with
 * inventory amounts and craftability, sorts them, and pads the list with empty slots. The result
 * is stored in _uiData.PropSlotDatas, where the prop-slot bridge reads it. Disconnecting resumes
 * the pause and saves the tab indices.
 */
using System.Linq;
using TalviNex.Core.CollectiblesCraftingSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using TalviNex.UI.GridBuildingSystem.Shared;
using UnityEngine;

namespace TalviNex.UI.CollectiblesCraftingUI
{
    public class CollectiblesCraftingUISystemBridge : GridBuildingCatalogPageUISystemBridge
    {
        [SerializeField] private TabController _mainCategoryTabController;
        [SerializeField] private TabController _subCategoryTabController;

        public override string RequiredDataTypeName => "CollectiblesCraftingUIData";

        private CollectiblesCraftingUIData _uiData;
        /// <summary>
        /// Both indices are saved in OnDisconnect and reapplied on the next connect. They are 0 on
        /// the first open.
        /// </summary>
        private int _mainCategoryLastIndex;
        private int _subCategoryLastIndex;


        public override void Refresh()
        {
        }

        protected override void OnConnect(IUIData viewData)
        {
            if (viewData is not CollectiblesCraftingUIData data)
            {
                return;
            }

            // Without recipes, the method returns before it stores the data, subscribes or pauses.
            if (!CollectiblesCraftingSystemManager.TryGetAllRegisteredPropRecipeData(out var recipes))
            {
                return;
            }

            _uiData = data;
            // Unity's Object-to-bool conversion drops null or destroyed assets. The query runs
            // when ToArray is called.
            var gridBuildingAssets = recipes.Select(x => x.GridBuildingAsset).Where((gridBuildingAsset) => gridBuildingAsset);

            UIContext.SetUpPropFilterPresenter(gridBuildingAssets.ToArray());
            UIContext.OnCategoryChangedAction += OnCategoryChanged;

            // Paused here and resumed in OnDisconnect, when the catalogue closes.
            PauseController.Pause(PauseType.Pause, new PauseResumeExecuteInfo(this));

            SetUpCategoryController();
            SetCategoryTabIndex();
        }

        private void SetUpCategoryController()
        {
            UIContext.SetUpCategoryController(null);
        }

        private void SetCategoryTabIndex()
        {
            _mainCategoryTabController.SetTabIndex(_mainCategoryLastIndex, force: true);
            _subCategoryTabController.SetTabIndex(_subCategoryLastIndex, force: true);
        }

        private void OnCategoryChanged(string mainCategoryGuid, string subCategoryGuid, System.Collections.Generic.IReadOnlyList<string> availableThemeGuids)
        {
            var data = ProcessData(mainCategoryGuid, subCategoryGuid, availableThemeGuids);
            // This cast holds whenever recipes exist, because ProcessData returns the same List
            // instance built by ToList.
            _uiData.PropSlotDatas = (System.Collections.Generic.List<PropSlotData>)data;
            UIContext.SetUpPropSlotPresenter(data, _uiData);
        }

        public override void RefreshUI(string mainCategoryGuid, string subCategoryGuid, System.Collections.Generic.IReadOnlyList<string> availableThemeGuids)
        {
            var data = ProcessData(mainCategoryGuid, subCategoryGuid, availableThemeGuids);
            _uiData.PropSlotDatas = (System.Collections.Generic.List<PropSlotData>)data;
            // Same rebuild as OnCategoryChanged, but passed to the WithOutConnectBridge presenter
            // variant.
            UIContext.SetUpPropSlotPresenterWithOutConnectBridge(data, _uiData, true);
        }

        protected override void OnDisconnect()
        {
            PauseController.Resume(PauseType.Pause, new PauseResumeExecuteInfo(this));
            UIContext.OnCategoryChangedAction -= OnCategoryChanged;
            // Saved here so that SetCategoryTabIndex reopens the page on the same tabs.
            _mainCategoryLastIndex = _mainCategoryTabController.SelectedIndex;
            _subCategoryLastIndex = _subCategoryTabController.SelectedIndex;
        }

        private System.Collections.Generic.IList<PropSlotData> ProcessData(string mainCategoryGuid, string subCategoryGuid, System.Collections.Generic.IReadOnlyList<string> availableThemeGuids)
        {
            // Null GridBuildingAsset 필터링
            if (!CollectiblesCraftingSystemManager.TryGetAllRegisteredPropRecipeData(out var recipes))
            {
                return null;
            }

            recipes = recipes.Where(x => x.GridBuildingAsset != null);

            // An empty GUID skips that level's filter. The main category is derived from the
            // asset's sub category through the info table.
            if (!string.IsNullOrEmpty(mainCategoryGuid))
            {
                recipes = recipes.Where(x => ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().GetMainGUIDFromSub(x.GridBuildingAsset.SubCategoryGUID) == mainCategoryGuid);
            }

            if (!string.IsNullOrEmpty(subCategoryGuid))
            {
                recipes = recipes.Where(x => x.GridBuildingAsset.SubCategoryGUID.Equals(subCategoryGuid));
            }

            var filteringThemes = availableThemeGuids;
            // The theme filter always runs, so an empty theme list keeps no recipes. Padding then
            // yields 12 empty slots.
            recipes = recipes.Where(x => filteringThemes.Contains(x.GridBuildingAsset.ThemeGuid));

            // Owned amounts come from the inventory item named after the recipe output, with 0
            // when it is absent. CanCraft needs both enough ingredients and enough money. Every
            // slot has IsDisabled false, so the order comes from the main and then sub category
            // comparers.
            return AppendEmptySlots(recipes
                .Select(data => new PropSlotData
                {
                    Type = PropSlotData.PropSlotDataType.CollectiblesCraftingRecipeData,
                    GridBuildingAsset = data.GridBuildingAsset,
                    IsDisabled = false,
                    IsPlaced = false,
                    TotalAmount = _uiData.PropDataInventoryOwner.Inventory.GetItem(data.Output.name)?.TotalAmount ?? 0,
                    AmountOfUses = _uiData.PropDataInventoryOwner.Inventory.GetItem(data.Output.name)?.AmountOfUses ?? 0,
                    CanCraft = CollectiblesCraftingSystemManager.IsIngredientsSufficient(data) && CollectiblesCraftingSystemManager.IsMoneySufficient(data),
                })
                .OrderBy(x => x.IsDisabled)
                .ThenBy(x => x.GridBuildingAsset.MainCategoryGUID, GridBuildingInfoTableAsset.MainCategoryGUIDComparer)
                .ThenBy(x => x.GridBuildingAsset.SubCategoryGUID, GridBuildingInfoTableAsset.SubCategoryGUIDComparer)
                .ToList(), 4, 3);
        }

        /// <summary>
        /// Pads the list in place with default(T) and returns that same list. With rowCount 4 and
        /// columnCount 3, up to 12 items are padded to 12 (5 becomes 12). Beyond 12, the count
        /// rounds up to a multiple of 4 (14 becomes 16, and 16 stays 16).
        /// </summary>
        private System.Collections.Generic.IList<T> AppendEmptySlots<T>(System.Collections.Generic.IList<T> items, int rowCount, int columnCount)
        {
            int totalSize = rowCount * columnCount;
            int currentCount = items.Count;
            int addCount = currentCount > totalSize ? (rowCount - currentCount % rowCount) % rowCount : totalSize - currentCount;

            for (int i = 0; i < addCount; i++)
            {
                items.Add(default);
            }

            return items;
        }
    }
}
