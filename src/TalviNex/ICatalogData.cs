using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex
{
    /// <summary>
    /// Catalog contents with a fixed placement order per item.
    /// </summary>
    public interface ICatalogData
    {
        bool Contains(ItemDefinition definition);
        /// <summary>
        /// The returned order stays the same until the data table changes.
        /// </summary>
        int GetOrder(Item item);
        IEnumerable<CatalogItem> GetCatalogItems();
        // 아이템의 배치 순서는 데이터 테이블에서 명시되어있다고 가정
        // 데이터 테이블이 업데이트되지 않는 한 순서는 바뀌지 않습니다.
    }
}
