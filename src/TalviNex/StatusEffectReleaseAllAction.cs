/*
 * Calls ReleaseAll on the status effect handler of the Player-tagged object or the instigator. The
 * Player is chosen when _playerTarget is set or the instigator is null.
 */
using UnityEngine;
using GameplayIngredients;
using GameplayIngredients.Actions;

namespace TalviNex
{
    [Callable("Action")]
    public class StatusEffectReleaseAllAction : ActionBase
    {
        [SerializeField]
        private bool _playerTarget;

        public override void Execute(GameObject instigator = null)
        {
            GameObject target = (_playerTarget || !_playerTarget && instigator == null)
                ? GameObject.FindWithTag("Player")
                : instigator;

            StatusEffectUtility.GetStatusEffectHandler(target).ReleaseAll();
        }
    }
}
