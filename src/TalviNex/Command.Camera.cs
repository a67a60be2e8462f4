/*
 * Two console commands log a message, then fix or release the camera through CameraManager.
 */
using QFSW.QC;

namespace TalviNex
{
	public static partial class SystemCommands
	{
		/// <summary>
		/// The quoted name is the command typed into the console.
		/// </summary>
		[Command("fix-cam")]
		private static void FixCamera()
		{
			UnityEngine.Debug.Log($"[SystemCommands] fix-cam : 카메라 고정 됨");
			CameraManager.FixCamera();
		}
		
		[Command("unfix-cam")]
		private static void UnfixCamera()
		{
			UnityEngine.Debug.Log($"[SystemCommands] unfix-cam : 카메라 고정 해제 됨");
			CameraManager.UnfixCamera();
		}
	}
}
