/*
 * Priority levels 0 to 4; NotificationQueue pulls higher values first.
 */
namespace TalviNex
{
    public enum Priority
    {
        Minimum = 0,
        Low = 1,
        Default = 2,
        High = 3,
        Urgent = 4
    }
}
