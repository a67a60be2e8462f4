/*
 * Runs OnGameTimeUpdate, with this GameObject as instigator, on every TimeManager.OnTimeChanged
 * notification while enabled. OnDisable removes the static subscription so a disabled component
 * stops reacting.
 */
using GameplayIngredients;
using GameplayIngredients.Events;
using TalviNex.Time;

namespace TalviNex
{
    public class OnGameTimeUpdateEvent : EventBase
    {
        public Callable[] OnGameTimeUpdate;
        
        private void OnEnable()
        {
            TimeManager.OnTimeChanged += SingleUpdate;
        }

        private void OnDisable()
        {
            TimeManager.OnTimeChanged -= SingleUpdate;
        }

        private void SingleUpdate()
        {
            Callable.Call(OnGameTimeUpdate, gameObject);
        }
    }
}
