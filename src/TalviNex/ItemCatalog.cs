/*
 * Decides whether an item can be sold from one catalog. ItemConstraintCollection combines
 * predicates by OR. ItemCatalog treats an item as for sale only when its registry lists the item
 * and neither the fixed constraint nor the override collection matches it. Stock counts come from
 * the stock handler, and the currency list comes from the content database currency table.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;

namespace TalviNex
{
    using Commerce;

    public class ItemConstraintCollection : IItemConstraint
    {
        /// <summary>
        /// Predicates are checked in insertion order, and a true result from any one of them
        /// excludes the item.
        /// </summary>
        List<Func<Item, bool>> _constraints = new List<Func<Item, bool>>();

        public bool IsConstraint(Item item)
        {
            var count = _constraints.Count;
            for (var i = 0; i < count; i++)
            {
                var constraint = _constraints[i];
                try
                {
                    // A null predicate counts as false and an empty list yields false, so an item
                    // with no constraints is allowed.
                    if (constraint?.Invoke(item) ?? false) return true;
                }
                catch (Exception e)
                {
                    // An exception is logged and treated as no match, and the loop goes on to the
                    // next predicate.
                    Debug.LogException(e);
                }
            }

            return false;
        }

        public void AddConstraint(Func<Item, bool> constraint)
        {
            _constraints.Add(constraint);
        }

        public void ClearConstraint()
        {
            _constraints.Clear();
        }
    }

    public class ItemCatalog
    {
        ICatalogItemRegistry _itemRegistry;

        IItemConstraint _fixedConstraint;
        /// <summary>
        /// Only this collection changes at run time, through AddConstraint and ClearConstraint; the
        /// fixed constraint is set once in the constructor.
        /// </summary>
        ItemConstraintCollection _overrideConstraint;

        InventoryStockHandler _stockChart;

        internal IEnumerable<ItemInfo> ItemInfos
        {
            get
            {
                foreach (var item in _itemRegistry.ItemInfos)
                {
                    yield return item;
                }
            }
        }

        public ItemCatalog(ICatalogItemRegistry itemRegistry, IItemConstraint fixedConstraint, InventoryStockHandler stockHandler)
        {
            _itemRegistry = itemRegistry;
            _fixedConstraint = fixedConstraint;
            _overrideConstraint = new ItemConstraintCollection();
            _stockChart = stockHandler;
        }

        public bool ForSale(Item item)
        {
            // 등록되지 않았으면?
            if (!IsListed(item)) return false;
            if (IsItemConstraint(item)) return false;

            return true;
        }

        public bool IsListed(Item item) => _itemRegistry.IsListed(item);

        public bool IsListed(ItemLocation itemLocation)
        {
            // An invalid location is rejected before the registry is queried.
            if (!itemLocation.IsValid()) return false;

            return _itemRegistry.VerifyItemLocation(itemLocation);
        }

        public IEnumerable<Currency> CheckCurrency()
        {
            // The query is deferred and reads the table only when enumerated;
            // CurrencyTab.ReBuildView copies it at once with AddRange.
            return from x in ContentDatabaseHandler
                                .GetTable<CurrencyInfoTableAsset>()
                                .CurrencyInfos
                    select x.Currency;
        }

        public int GetStock(ItemLocation location)
        {
            // Invalid locations report zero stock and never reach the stock handler.
            if (!location.IsValid()) return 0;

            return _stockChart.GetStock(location);
        }

        public void AddConstraint(Func<Item, bool> constraint)
        {
            _overrideConstraint.AddConstraint(constraint);
        }

        public void ClearConstraint()
        {
            _overrideConstraint.ClearConstraint();
        }

        bool IsItemConstraint(Item item)
        {
            return _fixedConstraint.IsConstraint(item) || _overrideConstraint.IsConstraint(item);
        }

        void ThrowIfNotRegistered(Item item)
        {
            if (!IsListed(item)) throw new ApplicationException($"{item.name}아이템은 {nameof(ItemCatalog)}에 등록되지않아 아이템의 가격 정보를 알 수 없습니다.");
        }

        void ThrowIfLocationNotValid(ItemLocation location)
        {
            if (!location.IsValid()) throw new ApplicationException($"주어진 {nameof(ItemLocation)}이 유효하지 않습니다.");
            if (location.GetItem() == null) throw new ApplicationException($"주어진 {nameof(ItemLocation)}내에 아이템이 존재하지 않습니다.");
        }
    }
}
