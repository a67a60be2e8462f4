/*
 * A save component for the merchant inventory that uses m_Key directly as its full key, loads with
 * priority -99 and targets MerchantItemCollection collections.
 */
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.SaveSystem;
using System;
using UnityEngine;

namespace TalviNex
{
    public class StoreMerchantInventorySaver : FixedSizeInventoryAndItemCollectionSaver
    {
        public override string FullKey => m_Key;
        public override int LoadPriority => -99;
        protected override Type _itemCollectionType => typeof(MerchantItemCollection);


    }


}
