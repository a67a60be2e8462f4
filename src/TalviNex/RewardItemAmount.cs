using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A delivery reward that puts a fixed amount of an item into the player's inventory.
    /// </summary>
    [System.Serializable]
    public class RewardItemAmount : IDeliveryReward
    {
        public ItemDefinitionAmount ItemAmount;

        void IDeliveryReward.Pay(GameObject client, IReadOnlyCollection<ISlotItem> offeringItems)
        {
            InventoryUtility.AddItem((Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory)null,
                new ItemInfo(ItemAmount.ItemDefinition, ItemAmount.Amount));
        }
    }
}
