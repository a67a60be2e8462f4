/*
 * Looks up a localized string by the table and entry names held on the blackboard, posts it
 * through NotificationCenter as an urgent system message, then ends at once with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Utility")]
    public class PrintSystemMessage : ActionTask {
        public BBParameter<string> TableName;
        public BBParameter<string> EntryName;

        protected override string info => string.Format("'{0}/{1}' 시스템 메시지 출력", TableName, EntryName);

        protected override void OnExecute() {
            // The string is looked up synchronously at run time, so the message uses the current
            // locale.
            NotificationCenter.Notify(NotificationPath.SystemMessage,
                                        Priority.Urgent,
                                        new SystemMessageFormat(new LocalizedString(TableName.value, EntryName.value).GetLocalizedString()));
            // Ends right after posting, without waiting on the notification.
            EndAction();
        }
    }
}
