/*
 * Declares one parameterless Execute method with no return value for implementers.
 */
namespace TalviNex
{
    public interface ICommand
    {
        void Execute();
    }
}
