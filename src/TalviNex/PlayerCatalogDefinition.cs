/*
 * Builds the player's ItemCatalog once, on the first GetCatalog or InitializeOnce call. It uses a
 * registry over the inventory's main item collection, a stock handler over the whole inventory and
 * a new, empty constraint collection.
 */
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace TalviNex
{
    public class PlayerCatalogDefinition : MonoBehaviour
    {
        #region Inspector
        [SerializeField] Inventory _inventory;
        #endregion

        #region Field
        InventoryStockHandler _stockChart;

        ItemConstraintCollection _constraint;

        ItemCatalog _itemCatalog;
        bool _isInitialized;
        #endregion

        #region Domain Logic
        public ItemCatalog GetCatalog()
        {
            InitializeOnce();
            return _itemCatalog;
        }

        public void InitializeOnce()
        {
            // 조기탈출
            if (_isInitialized)
                return;

            _itemCatalog = CreateCatalog();

            _isInitialized = true;
        }
        #endregion

        /// <summary>
        /// The stock handler and constraint are stored in fields and passed into the catalog, so
        /// they share the catalog's lifetime.
        /// </summary>
        ItemCatalog CreateCatalog()
        {
            // 카탈로그
            var itemRegistry = new PlayerCatalogItemRegistry(_inventory.MainItemCollection);
            _stockChart = new InventoryStockHandler(_inventory);
            _constraint = new();
            return new ItemCatalog(itemRegistry, _constraint, _stockChart);
        }
    }
}
