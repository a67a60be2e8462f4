/*
 * Options for the catalog page: the catalog definitions, the owner, the merchant object and a
 * callback that receives the chosen definition.
 */
using Opsive.UltimateInventorySystem.Core;
using System;
using UnityEngine;

namespace TalviNex.UI.NewInventory.Contents
{
    [Serializable]
    public class ItemTradingCatalogInventoryPageOptions : Shared.InventoryPageOptions
    {
        public ItemDefinition[] Catalogs;
        public GameObject OwnerObject;
        public string OwnerObjectName
        {
            get
            {
                // A missing or destroyed owner gives the fallback name.
                return OwnerObject ? OwnerObject.name : "OWNER UNKNOWN";
            }
        }

        public StoreMerchantObject MerchantObject;
        public Action<ItemDefinition> OnSubmit;
    }
}
