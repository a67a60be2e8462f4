/*
 * Teleports the Player-tagged object to x,y from parameters 1 and 2 in the scene named in
 * parameter 0, using the Player transit mode. It ends once the coroutine completes.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    // 씬 이동
    public class SequencerCommandTeleportPlayer : SequencerCommand
    {
        IEnumerator Start()
        {
            var player = GameObject.FindWithTag("Player");
            var sceneName = GetParameter(0);

            var cx = GetParameterAsFloat(1);
            var cy = GetParameterAsFloat(2);

            yield return SceneTransistor.TeleportObject(SceneTransistor.TransitMode.Player, player, sceneName, new Vector2(cx, cy));
            Stop();
        }
    }

}
