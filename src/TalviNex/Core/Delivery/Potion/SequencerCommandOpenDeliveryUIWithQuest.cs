/*
 * Opens the delivery UI for the delivery data tied to the quest ID in the first parameter, using
 * the second parameter as the previous-success text, and hides the dialogue panel while the UI is
 * open. DeliveryManager.PreviousDeliveryResult is reset to false before opening and set to the
 * reported result when the UI calls back. The callback then stops the command, continues the
 * conversation and shows the panel again. A successful delivery also marks the quest Successful
 * and adds one to the candy delivery stat.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using PixelCrushers.QuestMachine;
using UnityEngine;
using TalviNex.StatsAndAchievement;

namespace TalviNex.Core.Delivery.Potion
{
    public class SequencerCommandOpenDeliveryUIWithQuest : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            // 파라미터 정규화
            string questDatabaseName = SequencerUtility.ParseParameterForLuaCode(GetParameter(0), "");
            string prevSuccessText = SequencerUtility.ParseParameterForLuaCode(GetParameter(1), "");

            // Delivery System 커스텀 - Sequencer Command - MOD START
            DeliveryData deliveryData = DeliveryQuestUtility.GetDeliveryDataFromQuestID(questDatabaseName, out PixelCrushers.QuestMachine.Quest currentQuest);
            // Without delivery data the command ends here, before the dialogue panel is hidden or
            // the stored result is reset.
            if (!deliveryData) { Stop(); return; }

            var deliveryOfferingList = DeliveryQuestUtility.GetOfferingList(questDatabaseName);
            
            DialoguePanelController.SetDialoguePanel(false);

            DeliveryManager.PreviousDeliveryResult = false;
            DeliveryManager.OpenDeliveryUI(deliveryData, deliveryOfferingList, prevSuccessText, true, (result) =>
            {
                DeliveryManager.PreviousDeliveryResult = result;

                Stop();

                DialogueManager.Instance.standardDialogueUI.OnContinue();
                DialoguePanelController.SetDialoguePanel(true);
                
                if(result)
                {
                    // Only on success: a failed delivery leaves both the quest state and the stat
                    // unchanged.
                    currentQuest.SetState(QuestState.Successful, true);
                    GameplayIngredients.Manager.Get<StatsAndAchievementManager>().AdjustIntStat("STAT_CANDY_DELIVERY_COUNT", 1);
                }
            });
        }
    }
}
