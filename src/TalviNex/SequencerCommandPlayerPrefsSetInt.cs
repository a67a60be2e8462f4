/*
 * Writes the second parameter as an int, or 0 when it is missing, to PlayerPrefs under the raw
 * first parameter as the key, then stops at once.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    public class SequencerCommandPlayerPrefsSetInt : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            string key = GetParameter(0);
            int value = GetParameterAsInt(1, 0);

            PlayerPrefs.SetInt(key, value);
            Stop();
        }
    }
}
