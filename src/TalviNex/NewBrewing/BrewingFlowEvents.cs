/*
 * Broadcasts a successful brewing's recipe ID and result report to subscribers of a static event
 * that only this assembly can raise.
 */
namespace TalviNex.NewBrewing
{
    public static class BrewingFlowEvents
    {
        public delegate void BrewingSuccessDelegate(string recipeID, BrewingResultReport report);
        public static event BrewingSuccessDelegate OnBrewingSuccess;

        internal static void InvokeBrewingSuccessEvent(string recipeID, BrewingResultReport report)
        {
            OnBrewingSuccess?.Invoke(recipeID, report);
        }
    }
}
