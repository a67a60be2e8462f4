/*
 * Teleports a named object into the scene in parameter 1 using the NPC transit mode. It passes
 * parameter 2 to TeleportObject as a position tag string.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    // 씬 이동
    public class SequencerCommandTeleportNPCWithTag : SequencerCommand
    {
        IEnumerator Start()
        {
            var targetName = GetParameter(0);
            var target = GameObject.Find(targetName);
            // A missing object logs a warning and ends the command without a transit.
            if(target == null)
            {
                Debug.LogWarning($"[씬 이동] '{targetName}' 오브젝트가 없습니다.");
                Stop();
                yield break;
            }

            var sceneName = GetParameter(1);
            var pos = GetParameter(2);

            yield return SceneTransistor.TeleportObject(SceneTransistor.TransitMode.NPC, target, sceneName, pos);
            Stop();
        }
    }

}
