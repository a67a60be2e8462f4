/*
 * Runs OnPotionEffectReceived, without an instigator, when Execute receives a name exactly equal
 * to EventName. Any other name, including a case variant, is ignored.
 */
using System;
using GameplayIngredients;
using GameplayIngredients.Events;
using GameplayIngredients.Variables;

namespace TalviNex
{
    public class OnReceivedPotionEffectEvent : EventBase
    {
        public string EventName = String.Empty;
        public Callable[] OnPotionEffectReceived;

        public void Execute(string eventName)
        {
            if (EventName == eventName)
            {
                Callable.Call(OnPotionEffectReceived);
            }
        }
    }
}
