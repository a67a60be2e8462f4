/*
 * An obsolete sequencer command that only stops itself, so a sequence that still names it moves on
 * without any effect.
 */
using System;
using PixelCrushers.DialogueSystem.SequencerCommands;
using PixelCrushers.DialogueSystem;

namespace TalviNex
{
    [Obsolete("더 이상 사용되지 않습니다.")]
    public class SequencerCommandPrepareStore : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            Stop();
        }
    }
}
