/*
 * Turns invincibility on or off for the player's Fatigue and MainStamina components, which are
 * searched among its children, including inactive ones.
 */
using QFSW.QC;
using UnityEngine;

namespace TalviNex
{
	public static class RecoverableValueCommands
	{
		[Command]
		public static void SetGodMode(bool enable)
		{
			Fatigue fatigue =
				PlayerCharacterFinder.GameObject.GetComponentInChildren<Fatigue>(true);
			MainStamina mainStamina =
				PlayerCharacterFinder.GameObject.GetComponentInChildren<MainStamina>(true);

			fatigue.SetInvincibility(enable);
			mainStamina.SetInvincibility(enable);
		}
	}
}
