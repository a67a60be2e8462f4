/*
 * Runs _onTimelineEnded when the assigned PlayableDirector raises its stopped event, passing the
 * director's GameObject as instigator. The subscription exists only while this component is
 * enabled, and _playableDirector must be assigned.
 */
using GameplayIngredients;
using UnityEngine;
using UnityEngine.Playables;

namespace TalviNex
{
    [Callable("Timeline", "")]
    public class OnTimelineEndedEvent : GameplayIngredients.Events.EventBase
    {
        [SerializeField] private PlayableDirector _playableDirector;
        
        [Space]
        [SerializeField] private Callable[] _onTimelineEnded;

        private void OnEnable()
        {
            _playableDirector.stopped += OnPlayableDirectorStopped;
        }

        private void OnDisable()
        {
            _playableDirector.stopped -= OnPlayableDirectorStopped;
        }

        private void OnPlayableDirectorStopped(PlayableDirector playableDirector)
        {
            // Only the stop of the assigned director triggers the callables. A stop reaching this
            // handler from any other director is ignored.
            if (playableDirector == _playableDirector)
            {
                Callable.Call(_onTimelineEnded, _playableDirector.gameObject);
            }
        }
    }
}
