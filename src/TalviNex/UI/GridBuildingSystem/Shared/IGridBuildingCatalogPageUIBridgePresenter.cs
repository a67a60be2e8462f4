/*
 * Contract between a catalog page presenter and its bridge. OnCategoryChangedAction carries the
 * same main GUID, sub GUID and theme list that RefreshUI takes. Both slot setup methods share a
 * signature and differ only in bridge connection.
 */
using System;
using System.Collections.Generic;
using TalviNex.GridBuildingSystem;

namespace TalviNex.UI.GridBuildingSystem.Shared
{
	public interface IGridBuildingCatalogPageUIBridgePresenter : Core.UVMP.Shared.IBridgePresenter
	{
		event Action<string, string, IReadOnlyList<string>> OnCategoryChangedAction;

		void SetUpPropFilterPresenter(GridBuildingAsset[] gridBuildingAssets);

		void SetUpPropSlotPresenterWithOutConnectBridge(IList<PropSlotData> items, IUIData uiData
				, bool blockingFocus = false);

		void SetUpPropSlotPresenter(IList<PropSlotData> items, IUIData uiData, bool blockingFocus = false);

		void SetUpCategoryController(IList<string> disabledSubCategoryGUIDs);
	}
}
