/*
 * Applies the status effect named by the definition to either the Player-tagged object or the
 * instigator, with giver type Event. It passes optional custom duration and usage values and the
 * arguments converted to an object array.
 */
using UnityEngine;
using GameplayIngredients;
using GameplayIngredients.Actions;

namespace TalviNex
{
    [Callable("Action")]
    public class StatusEffectApplyAction : ActionBase
    {
        [SerializeField]
        private bool _playerTarget;
        [SerializeField]
        private StatusEffectDefinition _definition;
        [SerializeField]
        private bool _useCustomDuration;
        [SerializeField]
        private float _duration;
        [SerializeField]
        private bool _useCustomUsageCount;
        [SerializeField]
        private int _usageCount;
        [SerializeField]
        private StatusEffectArgument[] _arguments;
        
        public override void Execute(GameObject instigator = null)
        {
            // The condition reduces to _playerTarget || instigator == null. For example, with
            // _playerTarget false and no instigator, the Player-tagged object is used.
            GameObject target = (_playerTarget || !_playerTarget && instigator == null)
                ? GameObject.FindWithTag("Player")
                : instigator;

            string name = _definition.Name;
            StatusEffect.GiverType type = StatusEffect.GiverType.Event;
            // With the flag off, null is passed instead of the serialized _duration.
            float? duration = _useCustomDuration ? _duration : null;    //스테이터스이펙트 내부 변수가 float의 Nullable 타입입니다.
            // Likewise, with the usage flag off, null is passed instead of _usageCount.
            int? usageCount = _useCustomUsageCount ? _usageCount : null;    //스테이터스이펙트 내부 변수가 int의 Nullable 타입입니다.
            
            StatusEffectUtility.Apply(target, name, type, null, duration, usageCount, _arguments.ToObjectArray());
        }
    }
}
