/*
 * Names the notification kinds, such as item acquisition, system, tutorial and quest-header
 * messages.
 */
namespace TalviNex
{
    public enum NotificationPath
    {
        AcquirementItemMessage,
        SystemMessage,
        RegistrationMessage,
        LargeCenterMessage,
        TutorialMessage,
        NoteRegistrationMessage,
        QuestHeaderMessage,
        SettingSystemMessage,
    }
}
