/*
 * Activates the subject named "CutscenePanel", then sends ShowCutscene with the name from
 * parameter 0, and ends at once.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 컷신 보이기
    public class SequencerCommandShowCutscene : SequencerCommand
    {
        public void Awake()
        {
            var cutsceneName = GetParameterAs<string>(0, "");
            Component cutscenePanel = GetSubject("CutscenePanel");
            // The panel is activated before the message is sent, the reverse of the order the hide
            // command uses.
            cutscenePanel.gameObject.SetActive(true);
            cutscenePanel.SendMessage("ShowCutscene", cutsceneName);
            Stop();
        }
    }
}
