/*
 * Recovers fatigue on the object tagged Player. The first parameter is a percent for maximum
 * fatigue and the second for current fatigue, and each is applied only when given. The -1 default
 * marks a missing parameter, so an explicit -1 is skipped as well.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    public class SequencerCommandRecoverFatigue : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            var maxRecoverPercent = GetParameterAsFloat(0, -1f);
            var recoverPercent = GetParameterAsFloat(1, -1f);

            var fatigue = GameObject.FindWithTag("Player").GetComponentInChildren<Fatigue>();
            if (maxRecoverPercent != -1f)
            {
                fatigue.RecoverMaxFatiguePercent(maxRecoverPercent);
            }

            if(recoverPercent != -1f)
            {
                fatigue.RecoverFatiguePercent(recoverPercent);
            }
            
            Stop();
        }
    }
}
