/*
 * Global log of three load-time flags. It takes no timestamp parameter, so the base constructor
 * always stamps the current time.
 */
namespace TalviNex
{
    public class Log_Load : GlobalLogSchema
    {
        public bool StarSeaCaveError;
        public bool StarSeaCaveWarningSuppressed;
        public bool MigrationTargetQuestLoadError;

        public Log_Load(bool starSeaCaveError, bool starSeaCaveWarningSuppressed, bool migrationTargetQuestLoadError) : base()
        {
            StarSeaCaveError = starSeaCaveError;
            StarSeaCaveWarningSuppressed = starSeaCaveWarningSuppressed;
            MigrationTargetQuestLoadError = migrationTargetQuestLoadError;
        }
    }
}
