/*
 * Advances a PlayableDirector on the physics step instead of the render frame. OnValidate sets the
 * director to manual time updates with no wrap, so the director does not move its own time. On
 * each play, a coroutine adds fixedDeltaTime to the director's time, evaluates it, and waits for
 * the next FixedUpdate. Once time passes the duration, the coroutine stops the director. The
 * played subscription follows the component's enable and disable.
 */
using NaughtyAttributes;

using System.Collections;

using UnityEngine;
using UnityEngine.Playables;

namespace TalviNex
{
    public class TimelineFixedUpdater : MonoBehaviour
    {
        [InfoBox("WrapMode가 None이 아닌 경우에 사용하는 것을 상정하지 않았기에 자동으로 WrapMode가 None이 됩니다.", EInfoBoxType.Warning)]
        [SerializeField, Required]
        private PlayableDirector _playableDirector;

        private Coroutine _fixedUpdateCoroutine;

        private void OnEnable()
        {
            _playableDirector.played += PlayableDirector_OnPlayed;
        }

        private void OnDisable()
        {
            _playableDirector.played -= PlayableDirector_OnPlayed;
            if (_fixedUpdateCoroutine != null)
            {
                StopCoroutine(_fixedUpdateCoroutine);
                _fixedUpdateCoroutine = null;
            }
        }

        private void OnValidate()
        {
            if (_playableDirector)
            {
                _playableDirector.extrapolationMode = DirectorWrapMode.None;
                _playableDirector.timeUpdateMode = DirectorUpdateMode.Manual;
            }
        }

        private void PlayableDirector_OnPlayed(PlayableDirector director)
        {
            // A second play restarts the stepping, so only one coroutine ever advances the time.
            if (_fixedUpdateCoroutine != null)
            {
                StopCoroutine(_fixedUpdateCoroutine);
            }

            _fixedUpdateCoroutine = StartCoroutine(UpdateTime());
        }

        private IEnumerator UpdateTime()
        {
            WaitForFixedUpdate waitForFixedUpdate = new();

            // Because the test is >=, the step that carries time past the duration is still
            // evaluated before the loop ends.
            while (_playableDirector.duration >= _playableDirector.time)
            {
                _playableDirector.time += UnityEngine.Time.fixedDeltaTime;
                _playableDirector.Evaluate();
                yield return waitForFixedUpdate;
            }

            // Stopping the director after the last evaluation ends playback.
            _playableDirector.Stop();
        }
    }
}
