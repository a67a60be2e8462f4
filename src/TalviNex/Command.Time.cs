/*
 * Console commands that change the time scale, set the clock or the date, and toggle the game-time
 * pause.
 */
using QFSW.QC;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
	public class TimeCommands : MonoBehaviour
	{
		[Command]
		private static void set_time_scale(int value)
		{
			// The scale is assigned inside an action handed to
			// QuantumConsoleExtension.ReserveAction rather than when the command runs.
			QuantumConsoleExtension.ReserveAction(() =>
			{
				PauseController.TimeScale = value;
			});
		}

		[Command]
		private static void set_time(int hour, int minute = 0)
		{
			// Year, month and day are kept and seconds are zeroed, so "set_time 18" gives 18:00:00
			// on the current day.
			GameDateTime now = TimeManager.CurrentTime;
			TimeManager.SetCurrentTime(
				new GameDateTime(now.Year, now.Month, now.Day, hour, minute, 0));
		}

		[Command]
		private static void SetDate(int month, int day)
		{
			TimeManager.SetCurrentTime(
				new GameDateTime(TimeManager.CurrentTime.Year, month, day));
		}
		
		[Command]
		private static void PauseGameTimeToggle()
		{
			bool is_paused = PauseController.IsGameTimePaused;

			// Both branches pass this info, which names TimeCommands and the source "Cheat".
			var info = new PauseResumeExecuteInfo(
				nameof(TimeCommands), "Cheat");
			
			// The current paused state picks the branch: running game time is paused and paused
			// game time is resumed.
			if (is_paused is false)
			{
				PauseController.Pause(PauseType.GameTime, info);
			}
			else
			{
				PauseController.Resume(PauseType.GameTime, info);
			}
		}
	}
}
