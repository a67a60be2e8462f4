/*
 * Sets only the x coordinate of the Player-tagged object, taken either from a number or from the x
 * of a labelled location. When parameter 1 is given, the follow camera snaps to the new position.
 */
using Cinemachine;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 플레이어 X 위치 옮기기
    // positionOrLocationLabel | trans on|off
    public class SequencerCommandSetPlayerPositionX : SequencerCommand
    {
        void Awake()
        {
            var playerTag = "Player";
            float posx;
            string transitParameter;
            // Both branches read the flag from parameter 1. For example, "5 on" sets x to 5 and
            // forces the camera.
            if (float.TryParse(GetParameter(0), out float f))
            {
                // Parameter 0 is position x
                posx = GetParameterAsFloat(0);
                transitParameter = GetParameter(1);
            }
            else
            {
                // Parameter 0 is location label
                posx = PositionUtility.GetPositionForLabel(GetParameter(0)).x;
                transitParameter = GetParameter(1);
            }

            var playerObj = GameObject.FindWithTag(playerTag);
            // The y and z values are kept from the current position.
            var pos = playerObj.transform.position;
            pos.x = posx;
            playerObj.transform.position = pos;
            if (!string.IsNullOrEmpty(transitParameter))
            {
                // ForceCameraPosition places the Cinemachine camera directly at the new position
                // with an identity rotation.
                CameraManager.Instance.PlayerFollowCamera.ForceCameraPosition(pos, Quaternion.identity);
            }
            Stop();
        }
    }


}
