/*
 * Tears down the HUD parts that listen for quest messages: the consolidated info HUD controller is
 * finalized, then the quest HUD controller unsubscribes from quest messages. Both controllers come
 * from the "HUD" root UI when it is registered, otherwise from a scene-wide search, and either one
 * that cannot be found is skipped.
 */
using GameplayIngredients.Actions;
using TalviNex;
using UnityEngine;

namespace TalviNex.Contents
{
    /// <summary>
    /// 퀘스트 메시지를 수신하는 HUD UI를 정리하는 액션입니다.
    /// </summary>
    public class FinalizeQuestMessageListenerUIAction : ActionBase
    {
        public override void Execute(GameObject instigator = null)
        {
            RootUI hudRootUI = UIManager.GetRootUI("HUD");

            ConsolidateInfoUIHUDController consolidateInfoUIHUDController = hudRootUI == null ? FindObjectOfType<ConsolidateInfoUIHUDController>()
                                                                                              : hudRootUI.GetUIController<ConsolidateInfoUIHUDController>();

            QuestHUDController questHUDController = hudRootUI == null ? FindObjectOfType<QuestHUDController>()
                                                                      : hudRootUI.GetUIController<QuestHUDController>();

            if (consolidateInfoUIHUDController != null)
            {
                consolidateInfoUIHUDController.Finalize();
            }

            if (questHUDController != null)
            {
                questHUDController.UnsubscribeQuestMessages();
            }
        }
    }
}
