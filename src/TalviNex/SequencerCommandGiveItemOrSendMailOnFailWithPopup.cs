/*
 * Gives an item after an item popup, mailing any part that does not fit. The item name and amount
 * may be $-prefixed Lua expressions. An unknown item or an unparsable amount logs a warning and
 * stops the command. The popup is told in advance whether some of the amount will go by mail. The
 * item is added, and the command stopped, only when the popup's callback runs.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;
using MailAddItemFailsafe = TalviNex.MailSystem.AddItemFailsafeSendMail;

namespace TalviNex
{
    public class SequencerCommandGiveItemOrSendMailOnFailWithPopup : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        // 상수
        //---------------------------------------------------------------------------------------
		private const int DEFAULT_ITEM_AMOUNT = -1;

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            string itemName = SequencerUtility.ParseParameterForLuaCode<string>(GetParameter(0), "");
            string itemAmountParameterContents = GetParameter(1);
            int itemAmount = SequencerUtility.ParseParameterForLuaCode<int>(itemAmountParameterContents, DEFAULT_ITEM_AMOUNT);

            var itemDefinition = InventorySystemManager.GetItemDefinition(itemName);
            if (itemDefinition == null)
            {
                Debug.LogWarning($"[아이템] '{itemName}'를 가진 아이템이 없습니다.");
                Stop();
                return;
            }

            // This check follows the item lookup, so an unknown item is reported by name even when
            // the amount is also bad.
            if (DEFAULT_ITEM_AMOUNT == itemAmount)
            {
                Debug.LogWarning($"[아이템] 아이템 갯수 인자 '{itemAmountParameterContents}' 파싱에 실패하여 아이템 지급을 취소합니다. ");
                Stop();
                return;
            }

            var itemInfo = new ItemInfo(InventorySystemManager.CreateItem(itemDefinition), itemAmount);

            // sendMailWithRemains is true when CanAddItem reports fewer than itemInfo.Amount fit;
            // for example, 3 of 5 fitting gives true.
            ItemPopup.Show(true, itemInfo, () =>
            {
                InventoryUtility.AddItemWithFailsafe(inventory: null, addItemFailsafe: new MailAddItemFailsafe(), itemInfo: itemInfo);

                Stop();
            }, sendMailWithRemains: InventoryUtility.CanAddItem(inventory: null, itemInfo: itemInfo) < itemInfo.Amount);
        }
    }
}
