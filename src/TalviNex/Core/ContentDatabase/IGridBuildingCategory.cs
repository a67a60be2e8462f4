/*
 * A grid building category identified by a GUID string, with a name for editor display.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
	public interface IGridBuildingCategory
	{
		string GUID { get; }
		string Editor_DisplayName { get; }
	}
}
