/*
 * Activates the subject named "CustomCutscene Panel", then sends ShowCustomCutscene with the name
 * from parameter 0, and ends at once.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 커스텀 컷신 보이기
    public class SequencerCommandShowCustomCutscene : SequencerCommand
    {
        void Awake()
        {
            var cutsceneName = GetParameterAs<string>(0, "");
            Component cutscenePanel = GetSubject("CustomCutscene Panel");
            // The panel is activated before the message is sent, the reverse of the order the hide
            // command uses.
            cutscenePanel.gameObject.SetActive(true);
            cutscenePanel.SendMessage("ShowCustomCutscene", cutsceneName);
            Stop();
        }
    }
}
