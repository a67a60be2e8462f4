/*
 * Sets only the y coordinate of the Player-tagged object, taken either from a number or from the y
 * of a labelled location. When parameter 1 is given, the follow camera snaps to the new position.
 */
using Cinemachine;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 플레이어 Y 위치 옮기기
    // positionOrLocationLabel | trans on|off
    public class SequencerCommandSetPlayerPositionY : SequencerCommand
    {
        void Awake()
        {
            var playerTag = "Player";
            float posy;
            string transitParameter;
            // Both branches read the flag from parameter 1. For example, "-2 on" sets y to -2 and
            // forces the camera.
            if (float.TryParse(GetParameter(0), out float f))
            {
                // Parameter 0 is position y
                posy = GetParameterAsFloat(0);
                transitParameter = GetParameter(1);
            }
            else
            {
                // Parameter 0 is location label
                posy = PositionUtility.GetPositionForLabel(GetParameter(0)).y;
                transitParameter = GetParameter(1);
            }

            var playerObj = GameObject.FindWithTag(playerTag);
            // The x and z values are kept from the current position.
            var pos = playerObj.transform.position;
            pos.y = posy;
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
