/*
 * Declares an inventory slot view that extends ISlotView. It is set up with name and icon lookups
 * per ItemDefinition, then refreshed from an optional ItemInfo.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace TalviNex
{
    public interface IInventorySlotView : ISlotView
    {
        void Initialize(Func<ItemDefinition, string> nameMethod, Func<ItemDefinition, Sprite> iconSpriteMethod);
        void UpdateView(ItemInfo? item);
        void SetEnable(bool enable);
        
        void SetCursorColor(Color color);
        void SetSelectionVisible(bool visible);
        void SetStackCountVisible(bool visible);
    }
}
