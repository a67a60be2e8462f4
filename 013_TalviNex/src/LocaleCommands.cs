namespace TalviNex
{
	public static class LocaleCommands
	{
		/// <summary>
		/// The code is passed through unchanged, with no check here.
		/// </summary>
		public static void SetLocale(string code)
		{
			LocaleManager.SetLocale(code);
		}
	}
}
