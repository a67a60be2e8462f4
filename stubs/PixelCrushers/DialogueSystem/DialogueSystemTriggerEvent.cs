// Stand-in for PixelCrushers.DialogueSystem.DialogueSystemTriggerEvent (Dialogue System): when a trigger fires; OnUpdateHour and OnAfterPlayerTransition are the game's own additions.
namespace PixelCrushers.DialogueSystem
{
    public enum DialogueSystemTriggerEvent
    {
        None = 0,
        OnBarkEnd = 1,
        OnConversationEnd = 2,
        OnSequenceEnd = 4,
        OnTriggerEnter = 8,
        OnStart = 16,
        OnUse = 32,
        OnEnable = 64,
        OnTriggerExit = 128,
        OnDisable = 256,
        OnDestroy = 512,
        OnCollisionEnter = 1024,
        OnCollisionExit = 2048,
        OnSaveDataApplied = 4096,
        OnUpdateHour = 8192,
        OnAfterPlayerTransition = 16384
    }
}
