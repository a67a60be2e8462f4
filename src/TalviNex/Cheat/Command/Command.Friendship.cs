/*
 * Console cheats for friendship: one adds points to a character's friendship data and then raises
 * FriendshipHandler's private friendship-action event by reflection, and the other forwards a
 * level-up to FriendshipHandler.
 */
using System;
using System.Linq;
using QFSW.QC;
using TalviNex.Friendship;
using UnityEngine;

namespace TalviNex.Cheat.Command
{
	public static class FriendshipCommands
	{
		[QFSW.QC.Command]
		private static void AddFriendshipPoint(string characterID, int point)
		{
			var (id, data) =
				FriendshipHandler.GetAllCharacterData()
					.FirstOrDefault(x => x.Item1 == characterID);
			// FirstOrDefault returns a tuple of two nulls when no character ID matches, which is
			// the case caught here.
			if (id is null && data is null)
			{
				Debug.LogError($"[{nameof(FriendshipCommands)}] {characterID}를 찾을 수 없습니다.");
				return;
			}
			
			// Stores Point plus the delta, so 10 and 5 give 15 and a negative point lowers it;
			// this write stays even if the event lookup below fails.
			data.SetFieldWithReflection("_point", data.Point + point);
			
			const string methodName = "OnFriendshipActionPerformed";
			
			// The static event field is read as a delegate and invoked with the character ID, the
			// source "Cheat" and the delta.
			var @delegate = typeof(FriendshipHandler)
				.GetField(methodName, System.Reflection.BindingFlags.NonPublic
					| System.Reflection.BindingFlags.Static)?
				.GetValue(null) as MulticastDelegate;
			if (@delegate is null)
			{
				Debug.LogError($"[{nameof(FriendshipCommands)}] {methodName}을 찾지 못하였습니다.");
				return;
			}

			@delegate.GetType().GetMethod("Invoke")?.Invoke(@delegate,
				new object[] { characterID, "Cheat", point });
		}

		[QFSW.QC.Command]
		private static void FriendshipLevelUp(string characterID)
		{
			FriendshipHandler.FriendshipLevelUp(characterID);
		}
	}
}
