/*
 * Read-only identity, naming, categorization, theme, palette material and thumbnail data for a
 * grid building asset.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
	public interface IGridBuildingAsset
	{
		string ID { get; }
		string Name { get; }
		string SubCategoryGUID { get; }
		string ThemeGuid { get; }
		Material PaletteMaterial { get; }
		ThumbnailData ThumbnailData { get; }
	}
}
