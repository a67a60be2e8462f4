/*
 * Looks up the delivery data and offering list for the quest ID in the first parameter and opens
 * the delivery viewer with the button text from the second parameter. Unlike the UI variant, it
 * stops right after opening, so the conversation does not wait for the viewer.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex.Core.Delivery.Potion
{
    public class SequencerCommandOpenDeliveryViewerWithQuest : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            // 파라미터 정규화
            string deliveryDataID = SequencerUtility.ParseParameterForLuaCode(GetParameter(0), "");
            string okButtonText = SequencerUtility.ParseParameterForLuaCode(GetParameter(1), "");

            // Delivery System 커스텀 - Sequencer Command - MOD START
            DeliveryData deliveryData = DeliveryQuestUtility.GetDeliveryDataFromQuestID(deliveryDataID, out PixelCrushers.QuestMachine.Quest currentQuest);
            // Missing delivery data ends the command without opening anything.
            if (!deliveryData) { Stop(); return; }

            var deliveryOfferingList = DeliveryQuestUtility.GetOfferingList(deliveryDataID);

            DeliveryManager.OpenDeliveryViewer(okButtonText, deliveryData, deliveryOfferingList);
            Stop();
        }
    }
}
