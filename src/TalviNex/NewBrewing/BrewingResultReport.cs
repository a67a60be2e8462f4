/*
 * Read-only pair of a brewing score and quantity, created only inside this assembly.
 */
namespace TalviNex.NewBrewing
{
    public class BrewingResultReport
    {
        public int Score { get; }
        public int Quantity { get; }
        internal BrewingResultReport(int score, int quantity)
        {
            Score = score;
            Quantity = quantity;
        }
    }
}
