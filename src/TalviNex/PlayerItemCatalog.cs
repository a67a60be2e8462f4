/*
 * Wraps one ItemCatalog for the items a player can sell and adds its own constraints on top. Items
 * are priced as sale prices, scaled by a multiplier looked up per merchant.
 */
using System;
using UnityEngine;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;

namespace TalviNex
{
    using Commerce;

    public class PlayerItemCatalog : IStoreCatalog
    {
        ItemCatalog _itemCatalog;
        ItemConstraintCollection _additiveConstraint;
        /// <summary>
        /// GetPrice passes this to the sell multiplier table as the merchant key;
        /// SetStoreMerchantName sets it.
        /// </summary>
        string _storeMerchantName;

        public ICatalogView CatalogView { get; }
        public CurrencyAlias CurrencyType { get; set; }

        public PlayerItemCatalog(PlayerItemCatalogView catalogView, ItemCatalog itemCatalog)
        {
            catalogView.Initialize(this);
            CatalogView = catalogView;
            _itemCatalog = itemCatalog;

            _additiveConstraint = new ItemConstraintCollection();
        }

        /// <summary>
        /// Replaces the wrapped catalog, so later ForSale, IsListed and GetStock calls go to the
        /// new one.
        /// </summary>
        public void SetCatalog(ItemCatalog catalog)
        {
            _itemCatalog = catalog;
        }

        public void SetStoreMerchantName(string storeMerchantName)
        {
            _storeMerchantName = storeMerchantName;
        }

        public bool ForSale(Item item)
        {
            // This catalog's additive constraints are checked first; only then does the wrapped
            // catalog check its listing and its own constraints.
            return (!IsItemConstraint(item) && _itemCatalog.ForSale(item));
        }

        public bool IsListed(Item item) => _itemCatalog.IsListed(item);

        public Price GetPrice(Item item)
        {
            // Unlisted items throw ApplicationException, so the price table is consulted only for
            // listed items.
            ThrowIfNotRegistered(item);

            var multiplier = ShopSellMultiplierTableAsset.GetMultiplier(_storeMerchantName, item);
            
            return ContentDatabaseHandler
                    .GetTable<ItemPriceRuleTableAsset>()
                    .GetSalePrice(item.ItemDefinition, CurrencyType, multiplier);
        }

        public int GetStock(ItemLocation itemLocation)
        {
            return _itemCatalog.GetStock(itemLocation);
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

        void ThrowIfNotRegistered(Item item)
        {
            if (!IsListed(item)) throw new ApplicationException($"{item.name}아이템은 {nameof(ItemCatalog)}에 등록되지않아 아이템의 가격 정보를 알 수 없습니다.");
        }
    }
}
