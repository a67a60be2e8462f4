using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Hides and shows the conversation panel (and the player's portrait panel in it) while other
    /// UI is in front, without stopping the conversation.
    /// </summary>
    public static class DialoguePanelController
    {
        /// <summary>
        /// The subtitle panel the player's lines use.
        /// </summary>
        private const int PLAYER_SUBTITLE_PANEL = 1;

        public static void SetDialoguePanel(bool visible)
        {
            if (DialogueManager.dialogueUI is AbstractDialogueUI dialogueUI && dialogueUI)
            {
                SetVisible(dialogueUI.gameObject, visible);
            }
        }

        public static void SetDialoguePanelPlayerPortrait(bool visible)
        {
            if (DialogueManager.dialogueUI is StandardDialogueUI dialogueUI && dialogueUI)
            {
                var panels = dialogueUI.conversationUIElements.subtitlePanels;
                if (panels != null && panels.Length > PLAYER_SUBTITLE_PANEL && panels[PLAYER_SUBTITLE_PANEL])
                {
                    SetVisible(panels[PLAYER_SUBTITLE_PANEL].gameObject, visible);
                }
            }
        }

        private static void SetVisible(GameObject target, bool visible)
        {
            var canvasGroup = target.GetComponent<CanvasGroup>() ?? target.AddComponent<CanvasGroup>();
            canvasGroup.alpha = visible ? 1f : 0f;
            canvasGroup.interactable = visible;
            canvasGroup.blocksRaycasts = visible;
        }
    }
}
