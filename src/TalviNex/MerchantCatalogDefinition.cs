/*
 * A merchant catalog component that builds its ItemCatalog once and can restock the merchant's
 * item collection to the amounts listed in its item data. GetCatalog and Restock both run
 * InitializeOnce first, so either one may be the first call. If no inventory was assigned,
 * InitializeOnce takes the nearest Inventory found by GetComponentInParent before it builds the
 * catalog. Restock does nothing unless the refresh condition holds. Otherwise it raises or lowers
 * each replenishable, listed item to its listed amount.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public partial class MerchantCatalogDefinition : MerchantCatalogDefinitionBase
    {
        #region Inspector
        [Header("이 카탈로그를 상인이 현재 판매할 수 있는 지 여부")]
        [SerializeField] private MerchantCatalogCondition _sellableCondition;

        [Header("재고가 재충전되는 조건을 정의합니다. Catalog를 반환할 때마다 조건을 확인하며 조건을 만족할 경우 인벤토리의 아이템 갯수를 조절합니다.")]
        [SerializeField] private MerchantCatalogCondition _stockRefreshCondition;

        [Header("Catalog를 구성하는 아이템의 목록, 재고, 가격을 제공받아야합니다.")]
        [SerializeField] private ItemCatalogData _itemList;

        #endregion

        #region Field
        InventoryStockHandler _stockChart;

        ItemConstraintCollection _constraint;

        /// <summary>
        /// Cached catalog that GetCatalog returns. It is set once by InitializeOnce.
        /// </summary>
        ItemCatalog _itemCatalog;
        /// <summary>
        /// Set only after the catalog is built, so a later InitializeOnce call keeps the same
        /// catalog and inventory.
        /// </summary>
        bool _isInitialized;
        #endregion

        public override bool CanSell => _sellableCondition.IsTrue();
        public bool CanRefreshStock
        {
            get
            {
                // When no refresh condition is assigned, the sellable condition decides instead,
                // and a warning is logged each time this property is read.
                if (_stockRefreshCondition == null)
                {
                    Debug.LogWarning($"[상점] '{gameObject.name}'의 stockRefreshCondition 값이 비어있어 sellableCondition으로 대체되었습니다.", gameObject);
                    return _sellableCondition.IsTrue();
                }
                else
                    return _stockRefreshCondition.IsTrue();
                
            }
        }

        public override ItemCatalog GetCatalog()
        {
            InitializeOnce();
            return _itemCatalog;
        }
        protected override IEnumerable<CatalogItem> _catalogItems => _itemList.GetCatalogItems();

        #region Domain Logic
        public void InitializeOnce()
        {
            // 조기탈출
            if (_isInitialized)
                return;

            // 같은 계층 하단에 카탈로그를 판매하는 Inventory가 없을 경우 상위 계층에서 Inventory를 선택합니다.
            if (!_inventoryOfMerchant)
                _inventoryOfMerchant = GetComponentInParent<Inventory>();
            // The inventory is resolved before the catalog is created, so the fallback parent
            // Inventory is already in place when CreateItemCatalog runs.
            _itemCatalog = CreateItemCatalog();

            _isInitialized = true;
        }


        public void Restock()
        {
            InitializeOnce();
            // Throws ApplicationException if InitializeOnce did not reach its final step.
            ThrowIfNotInitialized();

            // 재고 재충전 조건을 만족하지 않을 경우 조기탈출
            if (!CanRefreshStock)
                return;

            var catalog = GetCatalog();
            // The collection is looked up by _itemCollectionName in the merchant inventory, which
            // is the same name GetOrCreateItemCollection uses.
            var items = _inventoryOfMerchant.GetItemCollection(_itemCollectionName);
            foreach (var catalogItem in _catalogItems)
            {
                var item = catalogItem.ItemAmount.Item;
                // 필터
                // - 카탈로그 데이터가 재고를 매꿀 수 있는 아이템만 통과됩니다.
                // - 카탈로그에서 판매 가능한 아이템만 설정됩니다.
                if (!catalogItem.CanReplenish ||
                    !catalog.IsListed(item))
                    continue;

                // The target is the amount in the catalog data. If 5 are listed and 3 are held,
                // delta is 2 and two are added. If 8 are held, delta is -3 and three are removed.
                var originalOfItemCount = items.GetItemAmount(item, true);
                var delta = catalogItem.ItemAmount.Amount - originalOfItemCount;
                var count = Mathf.Abs(delta);
                var sign = Mathf.Sign(delta);

                if (sign == 0)
                    continue;

                if (sign > 0)
                    items.AddItem(item, count);
                else if (sign < 0)
                    items.RemoveItem(item, count);
            }
        }

        void ThrowIfNotInitialized()
        {
            // Opsive API 참조를 위한 네이밍 충돌을 피하기 위한 명시
            if (!_isInitialized)
                throw new System.ApplicationException($"{nameof(MerchantCatalogDefinition)}을 초기화한 다음에만 사용할 수 있는 기능입니다.");
        }
        #endregion
    }
}
