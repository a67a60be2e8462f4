/*
 * PropSlotData wraps one GridBuildingAsset. It derives display values from that asset and from the
 * GridBuildingInfoTableAsset content table, and it holds per-slot counts and flags.
 * PropSlotBridgeManager initializes every registered bridge, but it routes input only to the
 * connected one. PropSlotSystemBridge is the abstract base that concrete bridges implement.
 */
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.UI.GridBuildingSystem.Shared
{
	public class PropSlotData
	{
		public enum PropSlotDataType
		{
			GridBuildingCatalogData,
			CollectiblesCraftingRecipeData,
		}

		public PropSlotDataType Type { get; set; }

		/// <summary>
		/// Every derived property reads this field, so it must be set before any of them are
		/// accessed.
		/// </summary>
		public GridBuildingAsset GridBuildingAsset;

		// 공용
		public string Name => GridBuildingAsset.Name;

		public ThumbnailData ThumbnailData => GridBuildingAsset.ThumbnailData;

		/// <summary>
		/// The subcategory is looked up on each read, and a missing entry yields a scale of 1.
		/// </summary>
		public float ThumbnailScale =>
			ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>()
				.GetSubCategoryInfo(GridBuildingAsset.SubCategoryGUID)?.ThumbnailScale ?? 1f;

		public bool IsImportant => GridBuildingAsset is PropData { IsImportant: true };

		public string ThemeName
		{
			get
			{
				var themeInfo = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>()
						.GetThemeInfo(GridBuildingAsset.ThemeGuid);

				// If the theme is missing or has no localized name, the literal text "null" is
				// returned instead.
				return themeInfo != null && !themeInfo.LocalizedName.IsEmpty
						? themeInfo.LocalizedName.GetLocalizedString() : "null";
			}
		}

		/// <summary>
		/// The size of the first tile is returned only when the asset is PropData and that tile
		/// converts to true. Any other asset or an empty tile list gives (0,0).
		/// </summary>
		public Vector2Int PlaceArea => GridBuildingAsset is PropData propData
				&& propData.Tiles.FirstOrDefault() is var propTileData && propTileData
						? propTileData.Size : Vector2Int.zero;

		// GridBuildingCatalogData 타입 전용
		public bool IsPlaced { get; set; }

		// CollectiblesCrafting이랑 같이 사용
		public bool CanCraft { get; set; }
		
		// card가 비활성화된 상태인지 확인
		public bool IsDisabled { get; set; }
		
		// 총 소유량
		public int TotalAmount { get; set; } = 0;
		
		// 현재 사용량(공간에 배치된 개수)
		public int AmountOfUses { get; set; } = 0;
		
		/// <summary>
		/// With format "{0}/{1}", TotalAmount 5 and AmountOfUses 2, the result is "3/5". If uses
		/// exceed the total, the first number is negative.
		/// </summary>
		public string GetAmountText(string format) => string.Format(format, TotalAmount - AmountOfUses, TotalAmount);
	}

	public class PropSlotBridgeManager
			: Core.UVMP.Shared.UISystemBridgeManager<PropSlotSystemBridge, IPropSlotPresenter>
	{
		/// <summary>
		/// Unlike the other methods, this one reaches every registered bridge and not just the
		/// connected one.
		/// </summary>
		public void Initialize(int mainCategoryItemCount)
		{
			foreach (var bridge in _registeredBridges)
				bridge.Value.Initialize(mainCategoryItemCount);
		}

		public void OnMove()
			=> CurrentConnectedBridge.OnMove();

		public void OnSubmit(IGridBuildingAsset gridBuildingAsset, bool isDisabled)
			=> CurrentConnectedBridge.OnSubmit(gridBuildingAsset, isDisabled);

		public void OnCancel()
			=> CurrentConnectedBridge.OnCancel();

		public void OnPropToItem(string propID, int amount)
			=> CurrentConnectedBridge.OnPropToItem(propID, amount);

		public void OnToggleFilter(bool show)
			=> CurrentConnectedBridge.OnToggleFilter(show);
	}

	public abstract class PropSlotSystemBridge : Core.UVMP.Shared.UISystemBridge<IPropSlotPresenter>
	{
		#region Public Methods
		public abstract void Initialize(int mainCategoryItemCount);

		public abstract void OnMove();

		public abstract void OnSubmit(IGridBuildingAsset gridBuildingAsset, bool isDisabled);

		public abstract void OnCancel();

		public abstract void OnPropToItem(string propID, int amount);
		#endregion

		public abstract void OnToggleFilter(bool show);
	}
}
