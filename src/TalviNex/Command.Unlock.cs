using QFSW.QC;

namespace TalviNex
{
	public static partial class SystemCommands
	{
#if QUANTUM_CONSOLE
		[Command]
		private static void UnlockMiniMap(string sceneName)
		{
			TalviNex.Core.MiniMap.MiniMapDataHandler.UnlockMap(sceneName);
		}

		[Command]
		private static void SetGameLevelUpdated(string gameLevelName)
		{
			TalviNex.Core.MiniMap.MiniMapDataHandler.SetGameLevelUpdated(gameLevelName);
		}
#endif // #if QUANTUM_CONSOLE
	}
}
