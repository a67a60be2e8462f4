/*
 * Exposes a single read-only boolean flag telling whether action is enabled.
 */
namespace TalviNex.Input
{
    public interface IEnableActionInput
    {
        bool IsEnableAction { get; }
    }
}
