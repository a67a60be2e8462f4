using Luna.Support;

namespace TalviNex
{
    /// <summary>
    /// Quest 관련 로직을 담당하는 Lua 함수들.
    /// </summary>
    internal static class QuestLuaFunctions
    {
        /// <summary>
        /// 주어진 questID에 대한 HUD 알림을 표시합니다.
        /// </summary>
        /// <param name="questID">Quest ID</param>
        [LuaMethod(null, "주어진 questID에 대한 HUD 알림을 표시합니다.")]
        public static void NotifyQuestHeaderMessage(string questID)
        {
            // The message is queued on the HUD path at high priority, so it may be shown ahead of
            // lower-priority HUD notices.
            NotificationCenter.Notify(NotificationPath.QuestHeaderMessage, Priority.High, new QuestHeaderMessageFormat(questID));
        }
    }
}
