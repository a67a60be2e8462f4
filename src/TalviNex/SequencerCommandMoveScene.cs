/*
 * Moves a named scene object into another scene. Start finds the object by name and starts a
 * coroutine that runs the NPC transit, places the object at the position tag from parameter 2, and
 * then stops.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    // 씬 이동
    public class SequencerCommandMoveScene : SequencerCommand
    {
        void Start()
        {
            var targetName = GetParameter(0);
            var target = GameObject.Find(targetName);
            // A missing object is logged, and the command ends without any transit.
            if(target == null)
            {
                Debug.LogWarning($"'{targetName}'이 없습니다.");
                Stop();
                return;
            }
            var sceneName = GetParameter(1);
            var position = GetParameter(2);
            StartCoroutine(MoveScene(target, sceneName, position));
        }
        private IEnumerator MoveScene(GameObject target, string sceneName, string positionTag)
        {
            // Vector3.zero is passed here; the object's final placement comes from the tag in the
            // next step.
            yield return SceneTransistor.StartTransitRoutine(SceneTransistor.TransitMode.NPC, target, sceneName, Vector3.zero);
            PositionUtility.MovePosition(target, positionTag);
            Stop();
        }
    }

}
