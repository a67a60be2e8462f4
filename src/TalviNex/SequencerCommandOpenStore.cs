/*
 * Opens the store UI on the DefaultUI root for a store owner and a menu. The first parameter picks
 * the menu regardless of case. Anything other than purchase or sales, including empty, logs a
 * warning and keeps Purchase. The owner is the actor named by the second parameter. When that is
 * empty, the owner is the actor ID in the current conversation's Target field. The command stops
 * right after opening.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    public class SequencerCommandOpenStore : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            string menuType = GetParameter(0);
            // Null or empty skips ToLower and reaches the default case; for example, "Sales"
            // becomes "sales" and selects Sales.
            menuType = string.IsNullOrEmpty(menuType) ? menuType : menuType.ToLower();
            Store.Menu menu = Store.Menu.Purchase;
            switch (menuType)
            {
                case "purchase":
                    menu = Store.Menu.Purchase;
                    break;

                case "sales":
                    menu = Store.Menu.Sales;
                    break;

                default:
                    Debug.LogWarning($"[대화] '{menuType}'은 잘못된 상점 타입입니다.");
                    break;
            }

            string ownerName = GetParameter(1);
            int targetActorID = -1;
            if (string.IsNullOrEmpty(ownerName))
            {
                var conversationID = DialogueManager.CurrentConversationState.subtitle.dialogueEntry.conversationID;
                targetActorID = Field.LookupInt(DialogueManager.masterDatabase.GetConversation(conversationID).fields, "Target");
            }
            else
            {
                targetActorID = DialogueManager.masterDatabase.GetActor(ownerName).id;
            }

            UIManager.GetRootUI("DefaultUI").Open<StoreUIController>(new StoreUIController.Data(targetActorID, menu));
            Stop();
        }
    }
}
