using Opsive.UltimateInventorySystem.Core.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace TalviNex
{
    /// <summary>
    /// 카탈로그로서 주어진 원본 데이터베이스를 통해, 이를 나타내는 슬롯들을 반환하는 역할.
    /// </summary>
    class MultipleCatalogSequenceOrderView : MerchantItemCatalogView
    {
        /// <summary>
        /// Counting enumerates every item, so this costs a full pass each time it is read.
        /// </summary>
        public override int SlotCount => MultipleCatalogHolder.AllItems.Count();

        /// <summary>
        /// 데이터베이스를 통해 '판매 진열대'에 놓을 만한 아이템들을 펼치되
        /// 일정 개수의 칸 내에서 펼치는 것을 목표로 한다.
        /// </summary>
        public override IEnumerable<ItemCatalogSlot> CatalogSlots
        {
            get
            {
                int flatIndex = 0;

                // Every item becomes a Normal slot; flat indexes run 0, 1, 2 in enumeration order
                // with no gaps.
                foreach (var itemInfo in MultipleCatalogHolder.AllItems)
                {
                    yield return new ItemCatalogSlot(ItemCatalogSlot.SlotState.Normal, flatIndex, itemInfo);
                    flatIndex++;
                }
            }
        }
    }
}
