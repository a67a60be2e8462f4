/*
 * Exposes a single read-only boolean flag telling whether walking is enabled.
 */
namespace TalviNex.Input
{
    public interface IEnableWalkInput
    {
        bool IsEnableWalk { get; }
    }
}
