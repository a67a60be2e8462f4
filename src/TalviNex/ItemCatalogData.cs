/*
 * Defines a ScriptableObject catalog that keeps an ordered, serialized list of sale entries and
 * exposes it in two ways. GetCatalogItems turns each entry into a read-only CatalogItem value.
 * GetOrder ranks an item by the position of its definition in that list. The ranks come from a
 * dictionary that is built on the first GetOrder call and then kept, so later edits to the list
 * show up only after a rebuild with overwrite set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Read-only value that pairs an item definition and count with a price and a replenish flag;
    /// an omitted price is the default CurrencyAmount.
    /// </summary>
    public struct CatalogItem
    {
        public CatalogItem(Opsive.UltimateInventorySystem.Core.ItemDefinition itemDefinition,
        int itemAmount,
        Opsive.UltimateInventorySystem.Exchange.CurrencyAmount currencyAmount = default,
        bool canReplenish = true)
        {
            CanReplenish = canReplenish;
            ItemAmount = new Opsive.UltimateInventorySystem.Core.DataStructures.ItemAmount(itemDefinition, itemAmount);
            PriceInfo = currencyAmount;
        }

        public Opsive.UltimateInventorySystem.Core.DataStructures.ItemAmount ItemAmount { get; }
        public Opsive.UltimateInventorySystem.Exchange.CurrencyAmount PriceInfo { get; }
        public bool CanReplenish { get; }
    }

    [CreateAssetMenu(
        order = -200,
        menuName = "TalviNex/Etc/ItemCatalogData"
    )]
    public class ItemCatalogData : ScriptableObject, ICatalogData
    {
        /// <summary>
        /// Maps an item definition ID to its zero-based rank; it is not serialized, so it starts
        /// null and is created by CacheItemOrder.
        /// </summary>
        [System.NonSerialized] Dictionary<uint, int> _orderByItemDefinitionID;
        [System.NonSerialized] bool _isCachedDuringPlayMode; // Cache 메소드가 플레이모드에서 한번이라도 호출 되었는지?

        [System.Serializable]
        private struct SalesItemInfo
        {
            /// <summary>
            /// The FormerlySerializedAs names let assets saved under the older field names load
            /// into these private fields.
            /// </summary>
            [UnityEngine.Serialization.FormerlySerializedAs("ItemDefinition")]
            [SerializeField] private Opsive.UltimateInventorySystem.Core.ItemDefinition _itemDefinition;

            [UnityEngine.Serialization.FormerlySerializedAs("ItemCount")]
            [SerializeField] private int _itemCount;

            [UnityEngine.Serialization.FormerlySerializedAs("CurrencyAmount")]
            [SerializeField] private Opsive.UltimateInventorySystem.Exchange.CurrencyAmount _currencyAmount;

            [UnityEngine.Serialization.FormerlySerializedAs("Replenish")]
            [SerializeField] private bool _canReplenish;

            public Opsive.UltimateInventorySystem.Core.ItemDefinition ItemDefinition => _itemDefinition;
            public int ItemCount => _itemCount;
            public Opsive.UltimateInventorySystem.Exchange.CurrencyAmount CurrencyAmount => _currencyAmount;
            public bool CanReplenish => _canReplenish;
        }

        [HideInInspector]
        [SerializeField] private List<SalesItemInfo> _salesItemList = new();

        public bool Contains(Opsive.UltimateInventorySystem.Core.ItemDefinition definition)
        {
            // Scans the list linearly, including duplicates and entries with a null definition.
            return _salesItemList.Any(x => x.ItemDefinition == definition);
        }

        /// <summary>
        /// 아이템 카테고리에 포함된 해당 아이템의 순서입니다.
        /// 0부터 시작하며 인덱스가 없으면 최대값을 출력합니다.
        /// </summary>
        /// <param name="item">순서를 알 아이템</param>
        /// <returns>아이템의 순서</returns>
        public int GetOrder(Opsive.UltimateInventorySystem.Core.Item item)
        {
            // Builds the rank table on first use; later calls reuse it because overwrite is false.
            CacheItemOrder(false);

            var itemDefinitionID = item.ItemDefinition.ID;
            if (!_orderByItemDefinitionID.ContainsKey(itemDefinitionID))
            {
                // Definitions that are not in the list get int.MaxValue, so they sort after every
                // listed item.
                return int.MaxValue;
            }

            return _orderByItemDefinitionID[itemDefinitionID];
        }

        private void CacheItemOrder(bool overwrite)
        {
            if (_isCachedDuringPlayMode && !overwrite)
                return;

            if (_orderByItemDefinitionID == null)
            {
                _orderByItemDefinitionID = new Dictionary<uint, int>();
            }
            _orderByItemDefinitionID.Clear();

            int order = 0;
            // Example: entries A, null, B, A, C give A=0, B=1, C=2. A null entry is skipped
            // without using up a rank, and a repeated definition keeps its first rank.
            foreach (var x in _salesItemList)
            {
                var itemDefinition = x.ItemDefinition;
                if (itemDefinition == null)
                    continue;

                var id = itemDefinition.ID;
                if (!_orderByItemDefinitionID.ContainsKey(id))
                {
                    _orderByItemDefinitionID.Add(id, order);
                    ++order;
                }
            }
            _isCachedDuringPlayMode = true;

        }

        /// <summary>
        /// Lazy iterator: the list is read only when the result is enumerated. Each entry becomes
        /// one CatalogItem, including the duplicates and null definitions that the rank table
        /// skips.
        /// </summary>
        public IEnumerable<CatalogItem> GetCatalogItems()
        {
            foreach (var info in _salesItemList)
            {
                var catalogItem = new CatalogItem(
                    info.ItemDefinition,
                    info.ItemCount,
                    info.CurrencyAmount,
                    info.CanReplenish);

                yield return catalogItem;
            }
        }
    }
}
