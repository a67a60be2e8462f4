/*
 * Moves the object named in parameter 0 either to x,y from parameters 1 and 2 or to the location
 * labelled by parameter 1, then stops.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // NPC 위치 옮기기
    public class SequencerCommandSetPosition : SequencerCommand
    {
        void Awake()
        {
            var targetName = GetParameter(0);
            Vector2 pos;
            // A numeric parameter 1 selects coordinates; any other text is treated as a label.
            if (float.TryParse(GetParameter(1), out float f))
            {
                pos = new Vector2(GetParameterAsFloat(1), GetParameterAsFloat(2));
            }
            else
            {
                pos = PositionUtility.GetPositionForLabel(GetParameter(1));
            }
            PositionUtility.MovePosition(targetName, pos);
            Stop();

        }
    }


}
