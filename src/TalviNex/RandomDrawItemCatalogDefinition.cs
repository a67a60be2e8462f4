/*
 * A dynamic catalog that draws _drawCount entries from a pool built from _catalogData. It then
 * opens a session with fresh catalog items and DynamicCatalogData built from them. If the draw is
 * empty, no session is created.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.UI.Panels.Catalogs;
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 랜덤으로 목록을 생성하는 상점 아이템 카탈로그
    /// </summary>
    public class RandomDrawItemCatalogDefinition : DynamicCatalogDefinition
    {
        [SerializeField] private ItemCatalogData _catalogData;

        [SerializeField] private int _drawCount;

        /// <summary>
        /// The pool is copied to a list on first read and kept. Later changes to _catalogData are
        /// not picked up.
        /// </summary>
        private IEnumerable<CatalogItem> _pool
        {
            get
            {
                if (_cachedPool == null)
                    _cachedPool = _catalogData.GetCatalogItems().ToList();
                return _cachedPool;
            }
        }

        private List<CatalogItem> _cachedPool;
        /// <summary>
        /// Both outs start as null and stay null when this returns false.
        /// </summary>
        protected override bool CreateSession(out List<CatalogItem> items, out ICatalogData catalogData)
        {
            items = null;
            catalogData = null;

            if (_pool == null)
                throw new System.NullReferenceException($"[랜덤 아이템 판매] 판매 아이템을 추첨할 아이템 풀이 Null입니다.");

            //아이템 추첨
            var drawItem = RandomGridBuildingCatalogUtility.SelectRandom<CatalogItem>(_pool, _drawCount, null);

            //pool에서 아무 아이템도 추첨되지 않았다면 상점을 비활성화
            var arr = drawItem.Select(x =>
                new CatalogItem(x.ItemAmount.Item.ItemDefinition,
                    x.ItemAmount.Amount,
                    new CurrencyAmount(),
                    true)).ToList();

            // Each drawn entry was rebuilt with its definition and amount, an empty CurrencyAmount
            // and true as the last argument. An empty draw returns false here.
            if (!arr.Any())
                return false;

            items = arr;
            // The same list is both handed out through items and wrapped in the catalog data.
            catalogData = new DynamicCatalogData(items);
            return true;
        }
    }
}
