/*
 * Declares the merchant side of a trade: its catalog, plus check-then-act pairs for earning a
 * price and for giving away an amount of items from a location.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;

namespace TalviNex.Commerce
{
    public interface IStoreSeller
    {
        IStoreCatalog Catalog { get; }
        bool CanEarn(Price price);
        void Earn(Price price);
        bool CanGiveAway(ItemLocation itemLocation, int amount);
        // CanGiveAway = true 조건에서만 동작함
        void GiveAway(ItemLocation itemLocation, int amount);
    }
}
