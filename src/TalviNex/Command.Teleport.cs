/*
 * Starts a level transition for the player through the GameLevelTransistor manager in three ways:
 * a scene plus x and y coordinates, a scene plus a named position, or a game level name. The level
 * form first checks that the level exists, loads its startup scenes and main scene, arrives at the
 * position "Environment", and closes the console.
 */
using System;
using QFSW.QC;
using UnityEngine;

namespace TalviNex
{
	public static partial class SystemCommands
	{
		[Command]
		public static void Teleport(string sceneName, float x, float y)
		{
			GameObject target = PlayerCharacterFinder.GameObject;

			var transitionData = new GameLevelTransitionData(
				null, sceneName, target, new Vector2(x, y), false, null, true);

			GameplayIngredients.Manager
				.Get<GameLevelTransistor>()
				.StartTransition(transitionData, out _);
		}

		/// <summary>
		/// This overload differs only in taking a position name instead of coordinates, which the
		/// console tells apart by argument types.
		/// </summary>
		[Command]
		public static void Teleport(string sceneName, string positionName)
		{
			GameObject target = PlayerCharacterFinder.GameObject;

			var transitionData = new GameLevelTransitionData(
				null, sceneName, target, positionName, false, null, true);

			GameplayIngredients.Manager
				.Get<GameLevelTransistor>()
				.StartTransition(transitionData, out _);
		}
		
		[Command]
		private static void TeleportPlayer(string gameLevelName)
		{
			// An unknown level name logs a warning and returns before any transition data is
			// built.
			if (GameLevelGetter.IsExists(gameLevelName) is false)
			{
				UnityEngine.Debug.LogWarning(
					$"'{gameLevelName}'는 없는 게임 레벨입니다. 명령이 실행되지 않습니다.");
				return;
			}

			var gameLevel = GameLevelGetter.Get(gameLevelName);
			var target = PlayerCharacterFinder.GameObject;
			var levelTransistor = GameplayIngredients.Manager
				.Get<GameLevelTransistor>();
			var transitionData = new GameLevelTransitionData(
				gameLevel.StartupScenes, gameLevel.MainScene, target, "Environment");

			levelTransistor.StartTransition(transitionData, out _);

			// The console is closed only after the transition has been started.
			QuantumConsole.Instance.Deactivate();
		}
	}
}
