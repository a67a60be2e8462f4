/*
 * Shows an item popup and, when its callback runs, adds the item through the
 * AddItemFailsafeDropItem failsafe and then stops. The parameters are read raw, without Lua
 * parsing, and the amount defaults to 1. An unknown item name logs a warning and stops without
 * showing a popup.
 */
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class SequencerCommandGiveItemWithPopup : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            string itemName = GetParameter(0);
            int itemAmount = GetParameterAsInt(1, 1);

            var itemDefinition = InventorySystemManager.GetItemDefinition(itemName);
            if (itemDefinition == null)
            {
                Debug.LogWarning($"[아이템] '{itemName}'를 가진 아이템이 없습니다.");
                Stop();
                return;
            }

            var item = InventorySystemManager.CreateItem(itemDefinition);

            var itemInfo = new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(item, itemAmount);

            ItemPopup.Show(true, itemInfo, () =>
            {
                InventoryUtility.AddItemWithFailsafe(inventory: null, addItemFailsafe: new AddItemFailsafeDropItem(), itemInfo: itemInfo);

                Stop();
            });
        }
    }
}
