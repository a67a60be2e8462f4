using TalviNex.Utilities.CoroutineEvent;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The steps of falling asleep and waking up that other systems wait on: the sleep runs every
    /// coroutine subscribed to a step and goes on when all of them are done.
    /// </summary>
    public static class SleepCoroutineEvent
    {
        public static CoroutineEvent Coroutine_OnBeginFadeOut = new CoroutineEvent();
        public static CoroutineEvent Coroutine_OnEndFadeOut = new CoroutineEvent();
        public static CoroutineEvent Coroutine_OnBeginFadeIn = new CoroutineEvent();
        public static CoroutineEvent Coroutine_OnEndFadeIn = new CoroutineEvent();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            Coroutine_OnBeginFadeOut = new CoroutineEvent();
            Coroutine_OnEndFadeOut = new CoroutineEvent();
            Coroutine_OnBeginFadeIn = new CoroutineEvent();
            Coroutine_OnEndFadeIn = new CoroutineEvent();
        }
    }
}
