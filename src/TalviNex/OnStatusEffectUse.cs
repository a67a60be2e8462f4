/*
 * Listens to a StatusEffectHandler's OnUse event while enabled. When a used effect's definition
 * name exactly equals _definition's Name, it runs _onUse with the handler's GameObject as
 * instigator. Both _handler and _definition must be assigned, since every callback and
 * subscription dereferences them.
 */
using GameplayIngredients;
using UnityEngine;

namespace TalviNex
{
    [Callable("StatusEffect", "")]
    public class OnStatusEffectUse : GameplayIngredients.Events.EventBase
    {
        [SerializeField] private StatusEffectHandler _handler;
        [SerializeField] private StatusEffectDefinition _definition;
        [SerializeField] private Callable[] _onUse;

        private void OnEnable()
        {
            _handler.OnUse += OnUse;
        }

        private void OnDisable()
        {
            _handler.OnUse -= OnUse;
        }

        private void OnUse(StatusEffect se)
        {
            if (se.DefinitionName.Equals(_definition.Name))
            {
                Callable.Call(_onUse, _handler.gameObject);
            }
        }
    }
}
