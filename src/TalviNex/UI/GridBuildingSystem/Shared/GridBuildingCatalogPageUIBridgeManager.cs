// GridBuildingCatalogPageUIBridgeManager.cs
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.UI.GridBuildingSystem.Shared
{
	/// <summary>
	/// Each call reaches only the bridge reported by CurrentConnectedBridge, so other bridges known
	/// to the base manager are left untouched.
	/// </summary>
	public sealed class GridBuildingCatalogPageUIBridgeManager :
		   Core.UVMP.Shared.UISystemBridgeManager<GridBuildingCatalogPageUISystemBridge, IGridBuildingCatalogPageUIBridgePresenter>
	{
		#region Public Methods
		/// <summary>
		/// The category GUIDs and theme list pass to RefreshUI unchanged, and the concrete bridge
		/// decides how to redraw.
		/// </summary>
		public void Refresh(string mainCategoryGuid, string subCategoryGuid, IReadOnlyList<string> availableThemeGuids)
			=> CurrentConnectedBridge.RefreshUI(mainCategoryGuid, subCategoryGuid, availableThemeGuids);

		public void ShowKeyGuide(bool show)
			=> CurrentConnectedBridge.ShowKeyGuide(show);
		#endregion
	}
	public abstract class GridBuildingCatalogPageUISystemBridge : Core.UVMP.Shared.UISystemBridge<IGridBuildingCatalogPageUIBridgePresenter>
	{
		/// <summary>
		/// ShowKeyGuide reads this without a null check, so it must be assigned before it is
		/// called.
		/// </summary>
		[SerializeField] public GameObject _keyGuide;

		#region Public Methods
		public abstract void RefreshUI(string mainCategoryGuid, string subCategoryGuid, IReadOnlyList<string> availableThemeGuids);

		public void ShowKeyGuide(bool show)
			=> _keyGuide.SetActive(show);
		#endregion
	}
}
