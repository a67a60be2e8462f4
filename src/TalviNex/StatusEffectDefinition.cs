using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The asset of a kind of status effect, found by its name (Resources/StatusEffects); it makes
    /// the effects of its kind.
    /// </summary>
    public abstract class StatusEffectDefinition : ScriptableObject
    {
        private const string RESOURCES_PATH = "StatusEffects";

        private static Dictionary<string, StatusEffectDefinition> _definitions;

        [SerializeField] private Sprite _icon;
        [SerializeField] private float _defaultDuration = StatusEffect.INFINITE_DURATION;
        [SerializeField] private int _defaultUsageCount = StatusEffect.INFINITE_USAGE_COUNT;

        public string Name => name;
        public Sprite Icon => _icon;
        public float DefaultDuration => _defaultDuration;
        public int DefaultUsageCount => _defaultUsageCount;

        public abstract StatusEffect Create(StatusEffect.GiverType typeOfGiver, object objectOfGiver, float? duration,
            int? usageCount, params object[] args);

        /// <summary>
        /// Null when there is no definition of that name.
        /// </summary>
        public static StatusEffectDefinition Get(string definitionName)
        {
            if (_definitions == null || (definitionName != null && _definitions.TryGetValue(definitionName, out var cached) && !cached))
            {
                _definitions = new Dictionary<string, StatusEffectDefinition>();
                foreach (var definition in Resources.LoadAll<StatusEffectDefinition>(RESOURCES_PATH))
                {
                    _definitions[definition.name] = definition;
                }
            }

            return definitionName != null && _definitions.TryGetValue(definitionName, out var found) ? found : null;
        }
    }
}
