namespace TalviNex
{
	public abstract partial class MigrationScript
	{
		// The entry after a conversation's START node: it carries a status once the conversation has run.
		protected const int MIG_ENTRY = 1;
		protected const SimStatus SIM_STATUS_WAS_RUN = SimStatus.WasDisplayed;
		protected const SimStatus SIM_STATUS_NOT_RUN = SimStatus.Untouched;
	}
}
