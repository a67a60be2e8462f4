using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem
{
    /// <summary>
    /// One slot of an inventory grid. The grid fills it from its item stack and then calls OnItemSlotUpdated, so
    /// the page can adjust what the slot shows (cursor, lock, wish mark, amounts) for the slot's item.
    /// </summary>
    public interface IInventoryGridItemPresenter : IFancyItemPresenter
    {
        delegate void ItemSlotUpdatedCallback(IInventoryGridItemPresenter presenter, ItemStack model);

        ItemSlotUpdatedCallback OnItemSlotUpdated { get; set; }

        RectTransform RectTransform { get; }
        Sprite Placeholder { get; set; }
        CursorState CursorState { get; set; }
        bool IsLocked { get; set; }
        bool IsEnabled { get; set; }
        bool HasFocus { get; set; }
        bool IsWishListed { get; set; }

        void SetItemStack(ItemStack itemStack);
        void SetItemAmount(ItemAmount itemAmount);
        void SetItemDefinition(ItemDefinition itemDefinition);
        void SetSlotAmount(int amount);
        void Refresh();
    }
}
