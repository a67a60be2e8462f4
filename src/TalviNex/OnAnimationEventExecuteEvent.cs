/*
 * Exposes a public parameterless method that an animation event can target, and that method runs
 * OnExecute without an instigator.
 */
using GameplayIngredients;
using GameplayIngredients.Events;
using GameplayIngredients.Variables;

namespace TalviNex
{
    public class OnAnimationEventExecuteEvent : EventBase
    {
        public Callable[] OnExecute;

        public void OnAnimationEventExecute()
        {
            Callable.Call(OnExecute);
        }
    }
}
