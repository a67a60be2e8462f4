/*
 * A catalog registry over the merchant's item collection whose ItemInfos are ordered by the
 * catalog data's order values. Each enumeration rebuilds the list. Held stacks whose items are in
 * the catalog come first as stack-backed entries. Listed items the merchant does not hold are
 * added as zero-amount entries. Entries are keyed by order value, so when two entries share an
 * order value, only the first one added is kept.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TalviNex
{
    public sealed class MerchantCatalogItemRegistry : ICatalogItemRegistry
    {
        ItemCollection _merchantItemRegistry;


        /// <summary>
        /// Every enumeration of ItemInfos reuses this list. It is cleared at the start and again
        /// after the last item is yielded.
        /// </summary>
        SortedList<int, ItemInfo> _sortingList = new SortedList<int, ItemInfo>();

        ICatalogData _catalogData;

        #region ICatalogItemRegistry

        public IEnumerable<ItemInfo> ItemInfos => GetOrderedItems();
        #endregion

        private IEnumerable<ItemInfo> GetOrderedItems()
        {
            //역할 : 상인이 소유하고 있는 아이템을 판매 목록의 순서에 맞게 정렬한다.
            //판매 목록의 순서는 키, 값 쌍에서 기준 값을 기준으로 오름차순 정렬된 리스트를 제공한다.
            // - 아이템 판매 목록 데이터를 기반으로 우선 순위를 판단
            // - 아이템 판매 목록 데이터에 없는 아이템은 컬렉션에 있더라도 고려하지 않아야함.
            _sortingList.Clear();

            foreach (var itemStack in _merchantItemRegistry.GetAllItemStacks())
            {
                // An order of int.MaxValue means the item is not in the catalog data, so the stack
                // is skipped. Example: if a held stack has order 2 and an unheld listed item has
                // order 0, the zero-amount entry for order 0 is yielded first and the stack for
                // order 2 second.
                var catalogOrder = _catalogData.GetOrder(itemStack.Item);
                // 아이템 판매 목록에 있는 아이템만 정렬리스트에 추가
                if (catalogOrder < int.MaxValue && !_sortingList.ContainsKey(catalogOrder))
                {
                    _sortingList.Add(catalogOrder, new ItemInfo(
                        itemStack.ItemAmount,
                        itemStack.ItemCollection, //상인의 인벤토리에서 콜렉션을 아이템 콜렉션으로 취급합니다.
                        itemStack));
                }
            }

            foreach (var catalogItem in _catalogData.GetCatalogItems())
            {
                if (!_merchantItemRegistry.HasItem(catalogItem.ItemAmount.Item, true))
                {
                    var catalogOrder = _catalogData.GetOrder(catalogItem.ItemAmount.Item);
                    if (!_sortingList.ContainsKey(catalogOrder))
                    {
                        _sortingList.Add(catalogOrder, new ItemInfo(
                            catalogItem.ItemAmount.Item,
                            0));
                    }
                }
            }

            foreach (var item in _sortingList)
                yield return item.Value;

            // This runs only if the caller enumerates to the end.
            _sortingList.Clear();
        }

        #region Constructor
        public MerchantCatalogItemRegistry(ItemCollection merchantItemRegistry, ICatalogData catalogData)
        {
            _merchantItemRegistry = merchantItemRegistry;
            _catalogData = catalogData;
        }
        #endregion
        #region Behaviour
        /// <summary>
        /// An item counts as listed if the collection holds it or if the catalog data contains its
        /// definition, so listed items that are sold out still count.
        /// </summary>
        public bool IsListed(Item item) => _merchantItemRegistry.HasItem(item, true) || _catalogData.Contains(item.ItemDefinition);
        public bool VerifyItemLocation(ItemLocation location)
        {
            // Both checks must pass: the location must be this exact collection, and its stack
            // must still be in it.
            var isItemCollectionMatched = _merchantItemRegistry.Equals(location.ItemCollection);
            var isItemStackMatched = isItemCollectionMatched && _merchantItemRegistry.ContainsItemStack(location.ItemStack);
            return isItemCollectionMatched && isItemStackMatched;
        }

        #endregion
    }
}
