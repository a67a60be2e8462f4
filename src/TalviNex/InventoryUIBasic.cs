/*
 * Data payloads for inventory UI screens: one locks tooltip flags and slot swapping, the other
 * carries pick callbacks and an item filter.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using System;
using UnityEngine;
using UnityEngine.Events;
namespace TalviNex
{
    public struct InventoryUIData : IUIData
    {
        public InventoryTooltipMenuItems.TooltipItems LockTooltips;
        public bool LockItemSlotSwap;
    }

    public struct InventoryPickUIData : IUIData
    {
        public UnityAction<ItemInfo> SubmitCallback;
        public UnityAction InvalidPickCallback;
        public UnityAction CancelCallback;
        public Func<Item, bool> EnableFilter;
    }
}
