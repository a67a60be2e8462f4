/*
 * Declares one operation, Execute, that acts on a target given by its string ID.
 */
namespace TalviNex
{
    public interface IDrawingCompleteAction
    {
        void Execute(string targetID);
    }
}
