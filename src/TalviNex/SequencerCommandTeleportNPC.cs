/*
 * Teleports a named object to x,y coordinates in another scene using the NPC transit mode. Because
 * Start is a coroutine, the command lasts until TeleportObject finishes.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    // 씬 이동
    public class SequencerCommandTeleportNPC : SequencerCommand
    {
        IEnumerator Start()
        {
            var targetName = GetParameter(0);
            var target = GameObject.Find(targetName);
            
            // A missing object logs a warning and ends the command before the other parameters are
            // read.
            if(target == null)
            {
                Debug.LogWarning($"[씬 이동] '{targetName}' 오브젝트가 없습니다.");
                Stop();
                yield break;
            }

            var sceneName = GetParameter(1);

            // Parameters 2 and 3 are the x and y coordinates.
            var cx = GetParameterAsFloat(2);
            var cy = GetParameterAsFloat(3);

            yield return SceneTransistor.TeleportObject(SceneTransistor.TransitMode.NPC, target, sceneName, new Vector2(cx, cy));
            Stop();
        }
    }

}
