/*
 * Serializable snapshot of a merchant's generated stock. Each item is stored as a definition ID
 * plus an amount, so the snapshot can be saved and resolved back to definitions later.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 상인의 세션을 저장합니다.
    /// </summary>
    [System.Serializable]
    public class MerchantCatalogSession
    {

        public ItemCatalog Catalog { get; private set; }

        [SerializeField] internal ItemIDWithAmount[] _itemList;

        public MerchantCatalogSession(IEnumerable<CatalogItem> itemList)
        {
            // Only the definition ID and amount of each entry are kept; item instances are not
            // stored.
            this._itemList = itemList.Select(x => new ItemIDWithAmount(x.ItemAmount)).ToArray();
        }

        [System.Serializable]
        internal class ItemIDWithAmount
        {
            [SerializeField] internal uint _itemDefinitionID;
            [SerializeField] private int _amount;

            /// <summary>
            /// Resolved on every access through the inventory manager from the saved ID.
            /// </summary>
            public ItemDefinition ItemDefinition => InventorySystemManager.GetItemDefinition(_itemDefinitionID);
            public int Amount => _amount;

            public ItemIDWithAmount(Opsive.UltimateInventorySystem.Core.DataStructures.ItemAmount itemAmount)
            {
                this._itemDefinitionID = itemAmount.Item.ItemDefinitionID;
                this._amount = itemAmount.Amount;
            }
        }
    }
}
