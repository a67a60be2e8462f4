/*
 * Unlocks NPC presents by calling PresentSystem's non-public static SetDynamicPresentData by
 * reflection with a character ID and an item name, either for one item or for every present listed
 * for the character in the NPCPresentTableAsset.
 */
using System.Reflection;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex
{
	public static class PresentCommands
	{
		[QFSW.QC.Command]
		private static void UnlockPresent(string characterID, string itemName)
		{
			MethodInfo method = typeof(PresentSystem).GetMethod(
				"SetDynamicPresentData",
				BindingFlags.NonPublic | BindingFlags.Static);
			// When the method is not found, the null-conditional call makes the command do nothing
			// and report nothing.
			method?.Invoke(null, new[] { characterID, itemName });
		}

		[QFSW.QC.Command]
		private static void UnlockPresentAll(string characterID)
		{
			MethodInfo method = typeof(PresentSystem).GetMethod(
				"SetDynamicPresentData",
				BindingFlags.NonPublic | BindingFlags.Static);
			var presentDefinitionInfos
				= ContentDatabaseHandler.GetTable<NPCPresentTableAsset>()
					.GetPresentData(characterID)
					.PresentDefinitionInfos;
			foreach (var info in presentDefinitionInfos)
			{
				// The name passed is that of each item definition's default item, one call per
				// present entry.
				string name = info.ItemDefinition.DefaultItem.name;
				method?.Invoke(null, new[] { characterID, name });
			}
		}
	}
}
