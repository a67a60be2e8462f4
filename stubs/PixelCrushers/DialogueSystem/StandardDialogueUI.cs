// Stand-in for PixelCrushers.DialogueSystem.StandardDialogueUI (Dialogue System): the dialogue UI with its subtitle panels.
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class StandardDialogueUI : AbstractDialogueUI
    {
        public StandardUIDialogueControls conversationUIElements = new StandardUIDialogueControls();
    }

    [Serializable]
    public class StandardUIDialogueControls
    {
        public StandardUISubtitlePanel[] subtitlePanels = new StandardUISubtitlePanel[0];
    }
}
