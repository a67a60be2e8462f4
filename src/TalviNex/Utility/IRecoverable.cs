/*
 * Contract for anything that restores a given amount of some value.
 */
namespace TalviNex.Utility
{
    public interface IRecoverable
    {
        void Recover(float value);
    }
}
