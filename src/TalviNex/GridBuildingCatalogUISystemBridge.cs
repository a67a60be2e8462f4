/*
 * Feeds the grid-building catalog's prop slot list from the prop inventory in UIData. OnConnect
 * sets up the theme filter with every inventory asset, subscribes to category changes and restores
 * the tab indices saved by the last OnDisconnect. Each category change or RefreshUI call rebuilds
 * the slot list through ProcessData. ProcessData filters by category and theme, sorts the slots
 * and pads the list with empty slots before handing it to the slot presenter.
 */
using System.Linq;
using System.Collections.Generic;
using TalviNex.UI.GridBuildingSystem.Shared;
using TalviNex.GridBuildingSystem;
using TalviNex.GridBuildingSystem.UI;
using TalviNex.GridBuildingSystem.UI.Model;
using TalviNex.UI;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using NaughtyAttributes;

namespace TalviNex
{
    public class GridBuildingCatalogUISystemBridge : GridBuildingCatalogPageUISystemBridge
    {
        [SerializeField] private TabController _mainCategoryTabController;
        [SerializeField] private TabController _subCategoryTabController;
        [SerializeField] private CatalogCategoryController _categoryController;
        [SerializeField] private PropFilterPresenter _propFilterPresenter;
        [SerializeField] private PropSlotPresenter _propSlotPresenter;
        private UIData _uiData;
        /// <summary>
        /// Tab indices kept across disconnects. Both start at 0, so the first connect selects the
        /// first tabs.
        /// </summary>
        private int _mainCategoryLastIndex;
        private int _subCategoryLastIndex;

        public override string RequiredDataTypeName => "UIData";

        public override void Refresh()
        {
            // To do nothing
        }

        protected override void OnConnect(IUIData viewData)
        {
            if(viewData is not UIData uiData)
            {
                return;
            }

            _uiData = uiData;

            // The Unity object truth test drops entries whose asset is null or destroyed.
            var availableGridBuildingAssets = uiData.Inventory.ItemCollection.Select(x => x.GridBuildingAsset).Where(gridBuildingAsset => gridBuildingAsset);
            UIContext.SetUpPropFilterPresenter(availableGridBuildingAssets.ToArray());
            _categoryController.OnCategoryChanged += OnCategoryChanged;
            // The handler is subscribed first, so any category change raised during this setup or
            // the tab restore already reaches OnCategoryChanged.
            SetUpCategoryController();
            SetCategoryTabIndex();
        }

        private void SetUpCategoryController()
        {
            UIContext.SetUpCategoryController(_uiData.GridSpace.UnplaceableCategory);
        }

        private void SetCategoryTabIndex()
        {
            _mainCategoryTabController.SetTabIndex(_mainCategoryLastIndex, true);
            _subCategoryTabController.SetTabIndex(_subCategoryLastIndex, true);
        }

        private void OnCategoryChanged(string mainCategoryGuid, string subCategoryGuid)
        {
            IList<PropSlotData> slotData = ProcessData(_uiData, mainCategoryGuid, subCategoryGuid);
            _propSlotPresenter.SetUp(slotData, _uiData, false);
        }
        
        private IList<T> AppendEmptySlots<T>(IList<T> items, int rowCount, int columnCount)
        {
            int itemCountPerPage = rowCount * columnCount;
            
            int itemCount = items.Count;
            // Pads the list in place with default entries. Up to one page it fills to rowCount
            // times columnCount; past one page it pads to the next multiple of rowCount. With 4
            // and 3, 5 items gain 7 to make 12, 12 gain none, 14 gain 2 to make 16, and 16 gain
            // none.
            int emptyCount = itemCount > itemCountPerPage ? (rowCount - (itemCount % rowCount)) % rowCount : itemCountPerPage - itemCount;
            
            for(int i = 0; i < emptyCount; i++)
            {
                items.Add(default);
            }

            return items;
        }

        private IList<PropSlotData> ProcessData(UIData uiData, string mainCategoryGuid, string subCategoryGuid)
        {
            var items = uiData.Inventory.ItemCollection as IEnumerable<PropDataInventory.Item>;
            items = items.Where(x => x.GridBuildingAsset != null);
            
            if(!string.IsNullOrEmpty(mainCategoryGuid))
            {
                // The main category is derived from each asset's sub category through the info
                // table, and the table is fetched again for every item.
                items = items.Where(x => ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().GetMainGUIDFromSub(x.GridBuildingAsset.SubCategoryGUID) == mainCategoryGuid);
            }

            if(!string.IsNullOrEmpty(subCategoryGuid))
            {
                items = items.Where(x => x.GridBuildingAsset.SubCategoryGUID.Equals(subCategoryGuid));
            }
            
            // Theme filtering always applies and reads the presenter's current themes, so an empty
            // theme set yields no slots.
            var filteringThemes = _propFilterPresenter.AvailableThemeGuids;
            items = items.Where(x => filteringThemes.Contains(x.GridBuildingAsset.ThemeGuid));

            // Slots in unplaceable sub categories are marked disabled and sorted after enabled
            // ones, since false orders before true. They are then sorted by main and sub category
            // with the table's comparers; OrderBy is stable, so inventory order remains within
            // equal keys. IsPlaced is true once any use is counted.
            var filteredItems = items
            .Select(item => new PropSlotData
            {
                Type = PropSlotData.PropSlotDataType.GridBuildingCatalogData,
                GridBuildingAsset = item.GridBuildingAsset,
                IsDisabled = uiData.GridSpace.UnplaceableCategory.Contains(item.GridBuildingAsset.SubCategoryGUID),
                IsPlaced = item.AmountOfUses > 0,
                TotalAmount = item.TotalAmount,
                AmountOfUses = item.AmountOfUses
            })
            .OrderBy(x => x.IsDisabled)
            .ThenBy(x => x.GridBuildingAsset.MainCategoryGUID, GridBuildingInfoTableAsset.MainCategoryGUIDComparer)
            .ThenBy(x => x.GridBuildingAsset.SubCategoryGUID, GridBuildingInfoTableAsset.SubCategoryGUIDComparer);

            // Passes 4 rows and 3 columns, which gives 12-slot pages.
            return AppendEmptySlots(filteredItems.ToList(), 4, 3);
        }

        public override void RefreshUI(string mainCategoryGuid, string subCategoryGuid, IReadOnlyList<string> availableThemeGuids)
        {
            IList<PropSlotData> slotData = ProcessData(_uiData, mainCategoryGuid, subCategoryGuid);
            // Same ProcessData path as a category change, but the slot presenter is updated
            // through its setup that skips focusing.
            _propSlotPresenter.SetUpWithOutFocusing(slotData, _uiData, true);
        }

        protected override void OnDisconnect()
        {
            _categoryController.OnCategoryChanged -= OnCategoryChanged;
            // The indices saved here are reapplied by SetCategoryTabIndex on the next connect.
            _mainCategoryLastIndex = _mainCategoryTabController.SelectedIndex;
            _subCategoryLastIndex = _subCategoryTabController.SelectedIndex;
        }
    }
}
