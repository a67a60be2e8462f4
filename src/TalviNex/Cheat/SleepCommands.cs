/*
 * Pressing F5 while cheats are enabled calls SleepUtility.SetTimeToForceSleepTime once per press.
 */
using UnityEngine;

namespace TalviNex.Cheat
{
	public class SleepCommands : MonoBehaviour
	{
		private void Update()
		{
			if (!CheatController.Enable)
			{
				return;
			}

			if (UnityEngine.Input.GetKeyDown(KeyCode.F5))
			{
				SleepUtility.SetTimeToForceSleepTime();
			}
		}
	}
}
