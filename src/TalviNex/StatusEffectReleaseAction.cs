/*
 * Releases the status effect named by the definition from the Player-tagged object or the
 * instigator. The Player is used when _playerTarget is set or no instigator was given.
 */
using UnityEngine;
using GameplayIngredients;
using GameplayIngredients.Actions;

namespace TalviNex
{
    [Callable("Action")]
    public class StatusEffectReleaseAction : ActionBase
    {
        [SerializeField]
        private bool _playerTarget;
        [SerializeField]
        private StatusEffectDefinition _definition;

        public override void Execute(GameObject instigator = null)
        {
            StatusEffectUtility.Release((_playerTarget || !_playerTarget && instigator == null) ? GameObject.FindWithTag("Player") : instigator, _definition.Name);
        }
    }
}
