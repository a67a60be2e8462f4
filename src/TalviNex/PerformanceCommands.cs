/*
 * Console commands that cap the frame rate and later restore the rate that was set before the
 * first cap.
 */
using UnityEngine;

namespace TalviNex
{
	public static class PerformanceCommands
	{
		private static int? _sourceFrameRate;
		
		[QFSW.QC.Command]
		public static void SetMaximumFrameRate(int frames)
		{
			// Only the first call stores the rate, so after several caps a reset still restores
			// the original.
			_sourceFrameRate ??= Application.targetFrameRate;
			    
			// For example, 0 becomes 1 and 500 becomes 240.
			frames = Mathf.Clamp(frames, 1, 240);
        
			Application.targetFrameRate = frames;
			    
			Debug.Log($"[{nameof(PerformanceCommands)}] 최대 프레임 설정 됨 : {Application.targetFrameRate}");
		}
		
		[QFSW.QC.Command]
		public static void ResetFrameRate()
		{
			if (_sourceFrameRate == null)
				return;
        
			Application.targetFrameRate = _sourceFrameRate.Value;
			    
			Debug.Log($"[{nameof(PerformanceCommands)}] 최대 프레임 설정 됨 : {Application.targetFrameRate}");
		}
	}
}
