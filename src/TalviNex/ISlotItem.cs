/*
 * Contract for slot contents that exposes only an item amount.
 */
namespace TalviNex
{
    public interface ISlotItem
    {
        int Amount { get; }
    }
}
