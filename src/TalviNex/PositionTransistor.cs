/*
 * Moves a game object to a position or a named location while the environment is paused. The
 * caller passes a PositionTransistorData to StartTransition, and a coroutine on this Manager runs
 * the steps in order: pause, teleport, wait one second, optionally play a transition effect,
 * resume, then call the data's callback. Every pause and resume uses the same static info object,
 * so they pair up.
 */
using UnityEngine;
using GameplayIngredients;
using System.Collections;

namespace TalviNex
{
    public class PositionTransistor : Manager
    {
        /// <summary>
        /// Shared by every transition, so the Pause and Resume calls use the same identifying info.
        /// </summary>
        private static PauseResumeExecuteInfo _pauseResumeExecuteInfo;

        /// <summary>
        /// Runs once at startup after the first scene loads, which builds the info before any
        /// transition can use it.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void ClearLastTransferredInfo()
        {
            _pauseResumeExecuteInfo = new PauseResumeExecuteInfo(
                nameof(PositionTransistor),
                null,
                null);
        }

        private static readonly WaitForSeconds WAIT_ONE_SECONDS = new WaitForSeconds(1f);

        /// <summary>
        /// The coroutine comes back through the out parameter so a caller can yield on it and wait
        /// for the whole transition to finish.
        /// </summary>
        public void StartTransition(PositionTransistorData positionTransistorData, out Coroutine coroutineForWaiting)
        {
            coroutineForWaiting = StartCoroutine(PositionTransitionCoroutine(positionTransistorData));
        }

        private static IEnumerator PositionTransitionCoroutine(PositionTransistorData positionTransistorData)
        {
            var targetObject = positionTransistorData.ObjectToTeleport;
            var positionVector = positionTransistorData.PositionVector;
            var locationName = positionTransistorData.PositionName;
            var useTransitionEffect = positionTransistorData.UseTransitionEffect;
            var useRigidbody = positionTransistorData.UseRigidbody;

            PauseController.Pause(PauseType.Environment, _pauseResumeExecuteInfo);

            // A null or empty PositionName sends the vector. For example, data built with "Dock"
            // teleports by that name, while "" falls back to PositionVector.
            Teleporter.Teleport(
                string.IsNullOrEmpty(locationName)
                    ? new TeleportData(
                        targetObject: targetObject,
                        destinationPosition: positionVector,
                        sceneName: null,
                        useRigidbody: useRigidbody)
                    : new TeleportData(
                        targetObject,
                        locationName,
                        null,
                        null,
                        useRigidbody));

            yield return WAIT_ONE_SECONDS;

            if (useTransitionEffect)
            {
                // The scene is read after the teleport, and its name is passed as both arguments.
                // Because this step is yielded, resume waits for the effect to finish.
                yield return SceneTransitionEffectHandler.TransitionIn(targetObject.scene.name, targetObject.scene.name);
            }

            PauseController.Resume(PauseType.Environment, _pauseResumeExecuteInfo);
            // Invoked only after the environment has resumed, and skipped when no callback was
            // given.
            positionTransistorData.OnAfterTransition?.Invoke();
        }
    }
}
