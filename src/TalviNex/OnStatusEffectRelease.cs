/*
 * Listens to a StatusEffectHandler's OnRelease event while enabled. When a released effect's
 * definition name matches _definition's Name exactly, it runs _onRelease with the handler's
 * GameObject as instigator. _handler and _definition must both be assigned, because subscribing
 * and matching dereference them.
 */
using GameplayIngredients;
using UnityEngine;

namespace TalviNex
{
    [Callable("StatusEffect", "")]
    public class OnStatusEffectRelease : GameplayIngredients.Events.EventBase
    {
        [SerializeField] private StatusEffectHandler _handler;
        [SerializeField] private StatusEffectDefinition _definition;
        [SerializeField] private Callable[] _onRelease;

        private void OnEnable()
        {
            _handler.OnRelease += OnRelease;
        }

        private void OnDisable()
        {
            _handler.OnRelease -= OnRelease;
        }

        private void OnRelease(StatusEffect se)
        {
            if (se.DefinitionName.Equals(_definition.Name))
            {
                Callable.Call(_onRelease, _handler.gameObject);
            }
        }
    }
}
