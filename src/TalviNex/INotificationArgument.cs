/*
 * Base for notification payloads, exposing whether the argument is valid.
 */
namespace TalviNex
{
    public interface INotificationArgument
    {
        bool IsValid { get; }
    }
}
