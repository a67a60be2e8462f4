/*
 * Contract for a gauge with current and maximum values, raised by recovering and lowered by
 * consuming.
 */
namespace TalviNex
{
    public interface IGauge
    {
        float CurrentValue { get; }
        float MaxValue { get; }

        void Recover(float recoverValue);
        void Consume(float consumeValue);
    }
}
