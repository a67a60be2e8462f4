/*
 * Builds the cutscene name from Adopt_ plus CatDataManager.AdoptedCatID, activates the subject
 * named CutscenePanel and sends it a ShowCutscene message with that name, then stops.
 */
using TalviNex.Cat;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    public class SequencerCommandShowAdoptCatCutscene : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public void Awake()
        {
            string cutsceneName = "Adopt_" + CatDataManager.AdoptedCatID;
            var panel = this.GetSubject("CutscenePanel");
            panel.gameObject.SetActive(true);
            panel.SendMessage("ShowCutscene", cutsceneName);
            Stop();
        }
    }
}
