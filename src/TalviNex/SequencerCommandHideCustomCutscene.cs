/*
 * Sends HideCustomCutscene, with the cutscene name from parameter 0, to the subject named
 * "CustomCutscene Panel". It then deactivates that panel and ends the command.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 커스텀 컷신 닫기
    public class SequencerCommandHideCustomCutscene : SequencerCommand
    {
        void Awake()
        {
            var cutsceneName = GetParameterAs<string>(0, "");
            Component cutscenePanel = GetSubject("CustomCutscene Panel");
            cutscenePanel.SendMessage("HideCustomCutscene", cutsceneName);
            cutscenePanel.gameObject.SetActive(false);
            Stop();
        }
    }
}
