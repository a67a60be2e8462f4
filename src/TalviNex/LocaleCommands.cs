/*
 * Exposes locale switching by code as a console command.
 */
namespace TalviNex
{
	public static class LocaleCommands
	{
		[QFSW.QC.Command]
		public static void SetLocale(string code)
		{
			LocaleManager.SetLocale(code);
		}
	}
}
