/*
 * Contract for any object that returns one chosen value from Select.
 */
namespace TalviNex.Utility.Selector
{
    public interface ISelector<T>
    {
        public T Select();
    }
}
