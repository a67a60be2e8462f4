/*
 * Teleports the Player-tagged object into the scene in parameter 0, passing parameter 1 as a
 * position tag string. It ends when the Player-mode TeleportObject coroutine finishes.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    // 씬 이동
    public class SequencerCommandTeleportPlayerWithTag : SequencerCommand
    {
        IEnumerator Start()
        {
            var player = GameObject.FindWithTag("Player");
            var sceneName = GetParameter(0);
            var pos = GetParameter(1);

            yield return SceneTransistor.TeleportObject(SceneTransistor.TransitMode.Player, player, sceneName, pos);
            Stop();
        }
    }

}
