/*
 * Lists consent states; None is zero, so it is the default value of any unset field.
 */
namespace TalviNex
{
    public enum ConsentState
    {
        None = 0,
        Granted = 1,
        Denied = 2,
    }
}
