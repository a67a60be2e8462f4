/*
 * Contract for anything that spends an amount, with an optional flag to force the spend.
 */
namespace TalviNex.Utility
{
    public interface IConsumable
    {
        void Consume(float value, bool forceConsume = false);
    }
}
