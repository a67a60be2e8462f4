/*
 * Console commands that add props to the player's PropDataInventoryOwner inventory, where
 * GivePropAll calls GiveProp for each grid building asset and GiveProp looks up the owner again on
 * each call.
 */
using QFSW.QC;
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
	internal static class GridBuildingCheats
	{
		[Command]
		private static void GivePropAll(int amount = 1)
		{
			foreach (IGridBuildingAsset asset in PropDatabase.AllGridBuildingAssets)
			{
				GiveProp(asset.ID, amount);
			}
		}
		[Command]
		private static void GiveProp(string id, int amount = 1)
		{
			PropDataInventoryOwner inventoryOwner =
				PlayerCharacterFinder.GameObject.GetComponentInChildren<PropDataInventoryOwner>(true);

			inventoryOwner.Inventory.Add(id, amount);
		}
	}
}
