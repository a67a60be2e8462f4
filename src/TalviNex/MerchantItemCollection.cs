using System;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex
{
    /// <summary>
    /// The collection holding a merchant's stock for one sell list, named after the list. It is a plain item
    /// collection, so the stock is not bound by the stack sizes of the player's fixed-size collections.
    /// </summary>
    [Serializable]
    public class MerchantItemCollection : ItemCollection
    {
    }
}
