/*
 * Options for the store sales page: delegates that supply stock, price and a transaction report,
 * the owner object, the merchant's dialogue pack and portrait animator controller, and the primary
 * currency.
 */
using TalviNex.Commerce;
using TalviNex.Core.ContentDatabase;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using System;
using UnityEngine;

namespace TalviNex.UI.NewInventory.Contents
{
    [Serializable]
    public class StoreSalesInventoryPageOptions : Shared.InventoryPageOptions
    {
        public Func<ItemStack, int> OnGetStock;
        public Func<ItemStack, Price> OnGetPrice;
        public Func<ItemInfo, GeneralTransaction.TransactionReport> OnTryTransaction;

        public GameObject OwnerObject;
        public string OwnerObjectName
        {
            get
            {
                // A missing or destroyed owner gives the fallback name.
                return OwnerObject ? OwnerObject.name : "OWNER UNKNOWN";
            }
        }

        public MerchantDialoguePack MerchantDialoguePack;
        public RuntimeAnimatorController MerchantPortraitAnimationController;
        public CurrencyAlias PrimaryCurrency;
    }
}
