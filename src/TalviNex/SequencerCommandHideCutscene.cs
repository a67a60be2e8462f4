/*
 * Sends HideCutscene, with no argument, to the subject named "CutscenePanel". It then deactivates
 * that panel's GameObject and ends the command at once.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 컷신 닫기
    public class SequencerCommandHideCutscene : SequencerCommand
    {
        public void Awake()
        {
            Component cutscenePanel = GetSubject("CutscenePanel");
            cutscenePanel.SendMessage("HideCutscene");
            cutscenePanel.gameObject.SetActive(false);
            Stop();
        }
    }

}
