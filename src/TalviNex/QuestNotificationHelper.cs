/*
 * Shows a high-priority large centre notification when a quest is accepted or completed; both
 * methods build a QuestMessageFormat for the quest and differ only in its flag, false for
 * acceptance and true for completion.
 */
using UnityEngine;
using UnityEngine.Localization;
using PixelCrushers.QuestMachine;

namespace TalviNex
{
    public class QuestNotificationHelper : MonoBehaviour
    {
        public void NotifyAccept(PixelCrushers.QuestMachine.Quest quest)
        {
            NotificationCenter.Notify<INotificationArgument>(NotificationPath.LargeCenterMessage, Priority.High, new QuestMessageFormat(quest, false));
        }

        public void NotifyComplete(PixelCrushers.QuestMachine.Quest quest)
        {
            NotificationCenter.Notify<INotificationArgument>(NotificationPath.LargeCenterMessage, Priority.High, new QuestMessageFormat(quest, true));
        }
    }
}
