/*
 * Console commands that force the pause controller to resume, reset the HUD to visible, and log
 * the pause controller's recorded pause and resume call stacks.
 */
using QFSW.QC;
using UnityEngine;

namespace TalviNex
{
	public static partial class SystemCommands
	{
		[Command]
		private static void ForceResume()
		{
			PauseController.ForceResume();
		}

		[Command]
		private static void ForceHUDShow()
		{
			HUDVisibilityController.Reset(true);
		}

		[Command]
		private static void PrintPauseResumeLog()
		{
			UnityEngine.Debug.Log(PauseController.PauseResumeCallStackLogs);
		}
	}
}
