/*
 * Callbacks told which priority a message was submitted to or pulled from.
 */
namespace TalviNex
{
    public interface INotificationObserver
    {
        void OnPull(Priority priority);
        void OnSubmit(Priority priority);
    }
}
