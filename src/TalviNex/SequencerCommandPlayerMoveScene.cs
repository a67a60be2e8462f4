/*
 * Sends the Player-tagged object to the scene in parameter 0 using the Player transit mode. After
 * the transit coroutine finishes, it moves the object to the position tag in parameter 1 and
 * stops.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    // 씬 이동
    public class SequencerCommandPlayerMoveScene : SequencerCommand
    {
        void Start()
        {
            var player = GameObject.FindWithTag("Player");
            var sceneName = GetParameter(0);
            var position = GetParameter(1);
            StartCoroutine(MoveScene(player, sceneName, position));
        }
        private IEnumerator MoveScene(GameObject player, string sceneName, string positionTag)
        {
            yield return SceneTransistor.StartTransitRoutine(SceneTransistor.TransitMode.Player, player, sceneName, Vector3.zero);
            PositionUtility.MovePosition(player, positionTag, true);
            Stop();
        }
    }

}
