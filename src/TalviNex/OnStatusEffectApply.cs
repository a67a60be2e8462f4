/*
 * Listens to a StatusEffectHandler's OnApply event while enabled. When the applied effect's
 * definition name equals _definition's Name, it runs _onApply with the handler's GameObject as
 * instigator. Both serialized references must be assigned, since OnEnable, OnDisable and the
 * callback all dereference them.
 */
using GameplayIngredients;
using UnityEngine;

namespace TalviNex
{
    [Callable("StatusEffect", "")]
    public class OnStatusEffectApply : GameplayIngredients.Events.EventBase
    {
        [SerializeField] private StatusEffectHandler _handler;
        [SerializeField] private StatusEffectDefinition _definition;
        [SerializeField] private Callable[] _onApply;

        private void OnEnable()
        {
            _handler.OnApply += OnApply;
        }

        private void OnDisable()
        {
            _handler.OnApply -= OnApply;
        }

        private void OnApply(StatusEffect se)
        {
            if (se.DefinitionName.Equals(_definition.Name))
            {
                Callable.Call(_onApply, _handler.gameObject);
            }
        }
    }
}
