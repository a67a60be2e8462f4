using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using System.Collections.Generic;
using System.Linq;

namespace TalviNex
{
    /// <summary>
    /// 카탈로그로서 주어진 원본 데이터베이스를 통해, 이를 나타내는 슬롯들을 반환하는 역할.
    /// </summary>
    class FixedSizeCatalogView : PlayerItemCatalogView
    {
        FixedSizeItemCollection _itemCollection;
        int _slotCount;

        public FixedSizeCatalogView(FixedSizeItemCollection itemCollection, int slotCount)
        {
            _itemCollection = itemCollection;
            _slotCount = slotCount;
        }

        public override int SlotCount => _slotCount;

        /// <summary>
        /// 데이터베이스를 통해 '판매 진열대'에 놓을 만한 아이템들을 펼치되
        /// 일정 개수의 칸 내에서 펼치는 것을 목표로 한다.
        /// </summary>
        public override IEnumerable<ItemCatalogSlot> CatalogSlots
        {
            get
            {
                // Stacks are read once per enumeration, so each pass reflects the collection at
                // that moment.
                var itemStacks = _itemCollection.GetAllItemStacks();

                // Always yields exactly SlotCount slots, even when the collection holds fewer or
                // more stacks.
                for (int i = 0; i < SlotCount; i++)
                {
                    // Positions beyond the held stacks stay Lock with default item info; stacks
                    // past SlotCount are never shown.
                    var slotState = ItemCatalogSlot.SlotState.Lock;
                    ItemInfo itemInfo = default;

                    if (i < itemStacks.Count)
                    {
                        // A held stack with zero amount shows as Empty rather than Normal.
                        slotState = itemStacks[i].Amount == 0 ? ItemCatalogSlot.SlotState.Empty : ItemCatalogSlot.SlotState.Normal;
                        itemInfo = new ItemInfo(itemStacks[i]);
                    }

                    yield return new ItemCatalogSlot(slotState, i, itemInfo);
                }
            }
        }
    }
}
