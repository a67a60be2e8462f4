/*
 * Contract for one migration step, tagged with the save version it targets.
 */
namespace TalviNex
{
	public interface IMigrationScript
	{
		string Version { get; } // ex. "1.6.2.0"

		void OnMigrate(ES3Settings settings);
	}
}
