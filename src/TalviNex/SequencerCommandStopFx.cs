/*
 * Switches the player's effect animator to its "Empty" state, then ends at once so the sequence
 * carries on.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Switches the player effect animator to its "Empty" state.
    /// </summary>
    public class SequencerCommandStopFx : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public void Awake()
        {
            // Play jumps straight to the Empty state, without a transition.
            this.GetSubject("PlayerFx").GetComponent<Animator>().Play("Empty");
            // The command stops in the same Awake call and does not wait for the animator.
            Stop();
        }
    }
}
