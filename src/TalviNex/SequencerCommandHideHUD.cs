/*
 * Parses parameter 0 as a HUDType name and hides that HUD; a name that does not parse only logs a
 * message.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using System;
using UnityEngine;

namespace TalviNex
{
    // HUD 숨기기
    public class SequencerCommandHideHUD : SequencerCommand
    {
        void Awake()
        {
            var hudTypeString = GetParameter(0);
            // This TryParse overload is case-sensitive, so "all" fails where "All" succeeds, and
            // numeric text also parses.
            if (!Enum.TryParse<HUDType>(hudTypeString, out var hudType))
            {
                Debug.Log($"'{hudTypeString}'은 잘못된 타입입니다.");
                Stop();
                return;
            }
            HUDVisibilityController.Hide(hudType);
            Stop();
        }
    }
}
