/*
 * An abstract base for merchant catalog components. It declares whether a catalog can be sold, how
 * the catalog is obtained and its catalog items. It also holds the merchant inventory and the
 * collection name that links a catalog to one ItemCollection in that inventory.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.UI.Views.ItemViewModules;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public abstract class MerchantCatalogDefinitionBase : MonoBehaviour
    {
        #region Inspector
        [Header("상인이 판매할 수 있는 여러가지 아이템 판매목록을 저장할 때 사용하는 ID입니다. Inventory의 ItemCollection을 찾는데 사용합니다.")]
        [SerializeField] protected string _itemCollectionName;

        [SerializeField] protected Inventory _inventoryOfMerchant;
        #endregion

        public abstract bool CanSell { get; }
        public abstract ItemCatalog GetCatalog();
        protected abstract IEnumerable<CatalogItem> _catalogItems { get; }

        /// <summary>
        /// Finds the collection by name. If there is none, it creates a MerchantItemCollection
        /// under that name and adds it to the inventory, so later lookups by the same name return
        /// this collection.
        /// </summary>
        protected ItemCollection GetOrCreateItemCollection()
        {
            var orCollection = _inventoryOfMerchant.GetItemCollection(_itemCollectionName);
            if (orCollection == null)
            {
                orCollection = new MerchantItemCollection();
                orCollection.SetName(_itemCollectionName);
                _inventoryOfMerchant.AddItemCollection(orCollection);
            }
            return orCollection;
        }



    }
}
