/*
 * Declares a settable target score and current score, with an event for changes to each.
 */
using System;

namespace TalviNex
{
    public interface IScorable
    {
        int TargetScore {get; set;}
        int CurrentScore {get; set;}

        event Action OnCurrentScoreChanged;
        event Action OnTargetScoreChanged;
    }
}
