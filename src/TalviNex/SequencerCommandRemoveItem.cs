/*
 * Removes items of the category in parameter 0 through InventoryUtility, passing null as the first
 * argument. The amount in parameter 1 defaults to -1 when absent.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;
using Opsive.UltimateInventorySystem.Core.DataStructures;

namespace TalviNex
{
    // 아이템 제거
    public class SequencerCommandRemoveItem : SequencerCommand
    {
        public void Awake()
        {
            var itemCategory = GetParameter(0);
            var amount = GetParameterAsInt(1, -1);
            InventoryUtility.RemoveItem(null, new ItemInfo(itemCategory, amount));
            Stop();
        }
    }
}
