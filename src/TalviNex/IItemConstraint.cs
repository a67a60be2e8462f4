/*
 * Declares a single predicate that decides whether a given item is constrained.
 */
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex
{
    public interface IItemConstraint
    {
        bool IsConstraint(Item item);
    }
}
