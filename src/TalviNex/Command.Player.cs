/*
 * Sets the player's z position to the given value, keeps x and y, and resets its rotation to
 * identity.
 */
using UnityEngine;

namespace TalviNex
{
	public static partial class SystemCommands
	{
		[QFSW.QC.Command]
		private static void SetPlayerZPosition(float value)
		{
			Transform player = PlayerCharacterFinder.GameObject.transform;
			Vector3 position = player.position;
			position.z = value;
			player.SetPositionAndRotation(position, Quaternion.identity);
		}
	}
}
