/*
 * Presents several ItemCatalogs as one merchant store. Lookups scan the catalogs in the order they
 * were added and use the first one that lists the item or location, so that catalog's constraints
 * and stock apply. ForSale first checks this merchant's own additive constraints and then the
 * chosen catalog's ForSale. Prices come from the purchase-price rule table in the merchant's
 * currency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;

namespace TalviNex
{
    using Commerce;

    public class MerchantItemCatalog : IStoreCatalog
    {
        ItemConstraintCollection _additiveConstraint;
        List<ItemCatalog> _itemCatalogs = new List<ItemCatalog>();

        internal IEnumerable<ItemInfo> AllItems
        {
            get
            {
                foreach(var cat in _itemCatalogs)
                {
                    foreach(var item in cat.ItemInfos)
                    {
                        // Entries without an item are skipped, and catalogs are walked in
                        // insertion order.
                        if(item.Item != null) yield return item;
                    }
                }
            }
        }

        public ICatalogView CatalogView { get; }
        public CurrencyAlias CurrencyType { get; }

        public MerchantItemCatalog(MerchantItemCatalogView catalogView, CurrencyAlias currencyType)
        {
            // The view is initialized with this catalog before it is stored as CatalogView.
            catalogView.Initialize(this);
            CatalogView = catalogView;

            CurrencyType = currencyType;

            _additiveConstraint = new ItemConstraintCollection();
        }

        public void AddCatalog(ItemCatalog itemCatalog)
        {
            // Duplicates are detected by instance, so adding the same catalog twice only logs a
            // warning.
            if(_itemCatalogs.IndexOf(itemCatalog) >= 0)
            {
                Debug.LogWarning($"같은 {nameof(ItemCatalog)}는 {nameof(MerchantItemCatalog)}에 중복해서 적재할 수 없습니다.");
                return;
            }

            _itemCatalogs.Add(itemCatalog);
        }

        public void RemoveCatalog(ItemCatalog itemCatalog)
        {
            var index = _itemCatalogs.IndexOf(itemCatalog);
            if (index < 0)
            {
                Debug.LogWarning($"주어진 {nameof(ItemCatalog)}는 {nameof(MerchantItemCatalog)}에 등록된 {nameof(ItemCatalog)}가 아닙니다. 동일한 인스턴스만 제거할 수 있습니다.");
                return;
            }

            _itemCatalogs.RemoveAt(index);
        }

        public void ClearCatalog()
        {
            _itemCatalogs.Clear();
        }

        public bool IsListed(Item item) => FindListedCatalog(item) != null ? true : false;

        public bool ForSale(Item item)
        {
            if (IsItemConstraint(item)) return false;

            // An item that no catalog lists is not for sale.
            return FindListedCatalog(item)?.ForSale(item) ?? false;
        }

        public Price GetPrice(Item item)
        {
            // This price lookup does not check whether any catalog lists the item.
            return ContentDatabaseHandler
                    .GetTable<ItemPriceRuleTableAsset>()
                    .GetPurchasePrice(item.ItemDefinition, CurrencyType);
        }

        public int GetStock(ItemLocation itemLocation)
        {
            // Stock is read from the first catalog that lists the location.
            return FindListedCatalog(itemLocation).GetStock(itemLocation);
        }

        bool IsItemConstraint(Item item)
        {
            return _additiveConstraint.IsConstraint(item);
        }

        public void AddConstraint(Func<Item, bool> constraint)
        {
            _additiveConstraint.AddConstraint(constraint);
        }

        public void ClearConstraint()
        {
            _additiveConstraint.ClearConstraint();
        }


        ItemCatalog FindListedCatalog(Item item)
        {
            var cnt = _itemCatalogs.Count;
            for (var i = 0; i < cnt; i++)
            {
                var catalog = _itemCatalogs[i];
                // Null slots are skipped. Example: if catalogs A and B both list an item, A is
                // returned and B's constraints are never consulted.
                if (catalog == null) continue;

                if (catalog.IsListed(item)) return catalog;
            }

            return null;
        }

        ItemCatalog FindListedCatalog(ItemLocation itemLocation)
        {
            var cnt = _itemCatalogs.Count;
            for (var i = 0; i < cnt; i++)
            {
                var catalog = _itemCatalogs[i];
                if (catalog == null) continue;

                if (catalog.IsListed(itemLocation)) return catalog;
            }

            return null;
        }
    }
}
