/*
 * Moves the Player-tagged object either to explicit x,y coordinates or to a labelled location,
 * with an optional transit flag.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 플레이어 위치 옮기기
    // positionOrLocationLabel | Y축 | trans on|off
    public class SequencerCommandSetPlayerPosition : SequencerCommand
    {
        void Awake()
        {
            var playerTag = "Player";
            Vector2 pos;
            string transitParameter;


            // When parameter 0 parses as a float, the parameters are x, y and flag; otherwise they
            // are label and flag. For example, "3 4 on" moves to (3,4) with transit.
            if (float.TryParse(GetParameter(0), out float f))
            {
                // Parameter 0 is position x
                pos = new Vector2(GetParameterAsFloat(0), GetParameterAsFloat(1));
                transitParameter = GetParameter(2);
            }
            else
            {
                // Parameter 0 is location label
                pos = PositionUtility.GetPositionForLabel(GetParameter(0));
                transitParameter = GetParameter(1);
            }

            // Transit is on whenever the flag parameter is non-empty.
            PositionUtility.MovePositionWithTag(playerTag, pos, !string.IsNullOrEmpty(transitParameter));
            Stop();
        }
    }
}
