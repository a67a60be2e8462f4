using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem
{
    /// <summary>
    /// One inventory view of a page (the player's bag, equipment or a trading inventory): a grid bound to an item
    /// collection. It raises the player's gestures on the grid as events (select, tap and hold submit, cancel,
    /// drag, sort, batch move, move all) for the page's handler to act on, and moves items out of its collection.
    /// </summary>
    public interface IInventoryPresenter : IFancyPresenter
    {
        IInventoryGridPresenter ItemSlotsPresenter { get; }
        IInventoryInputPromptListPresenter InputPromptListPresenter { get; }
        ItemCollection ItemCollection { get; }

        int CustomMaxSlotCount { get; set; }
        List<InventoryInputPrompt> InputPrompts { get; set; }
        bool IsSortAvailable { get; set; }
        bool IsBatchMoveAvailable { get; set; }
        bool IsMoveAllToCurrentAvailable { get; set; }
        bool IsDragging { get; }

        event Action<ItemCollection, int> OnSelect;
        event Action<ItemCollection, int> OnTapSubmit;
        event Action<ItemCollection, int> OnHoldSubmit;
        event Action OnCancel;
        event Action<ItemCollection, int> OnDragBegin;
        event Action<ItemCollection, int, int> OnDragEnd;
        event Action OnSorted;
        event Action OnBatchMove;
        event Action OnMoveAllToCurrent;

        IInventoryGridItemPresenter.ItemSlotUpdatedCallback AfterInventorySlotUpdatedCallback { get; set; }
        Func<ItemStack, bool> PredicateAvailableItemMethod { get; set; }

        void BindItemCollection(ItemCollection itemCollection);
        void UnbindItemCollection();
        bool IsEmptySlot(int index);
        ItemStack GetItemStackByIndex(int index);
        RectTransform GetItemSlotTransformByModelIndex(int index);
        Rect GetContainerWorldRect();
        int MoveItemTo(ItemStack itemStack, int amount, ItemCollection desiredItemCollection);
        void Sort();
        void Select();
        void JumpTo(int index);
        void BeginDrag();
        void EndDrag();
        void CancelDrag();
    }
}
