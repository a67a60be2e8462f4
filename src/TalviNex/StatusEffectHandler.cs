/*
 * Tracks the status effects on one object, at most one per definition name. Apply creates an
 * effect from its definition and adds it; Add replaces a same-named effect, calls Start and drops
 * anything spent at once. Update counts durations down in game time and calls Refresh, which
 * removes effects whose duration or uses have reached zero. Every removal goes through Remove,
 * which calls End and raises OnRelease exactly once per effect. OnApply and OnRelease fire per
 * effect, while OnRefresh fires once after each whole change for views to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The status effects on a subject. An effect lasts until its duration runs out (game time, so
    /// not while game time is paused) or it is released; applying a kind already present replaces
    /// it.
    /// </summary>
    public class StatusEffectHandler : MonoBehaviour
    {
        /// <summary>
        /// Holds only effects whose Start succeeded; Remove is the only way out.
        /// </summary>
        private readonly List<StatusEffect> _statusEffects = new List<StatusEffect>();

        public event Action<StatusEffect> OnApply;
        public event Action<StatusEffect> OnRelease;
        public event Action<StatusEffect> OnUse;
        public event Action OnRefresh;

        public IReadOnlyList<StatusEffect> StatusEffects => _statusEffects;

        public void Apply(string definitionName, StatusEffect.GiverType typeOfGiver, object objectOfGiver,
            float? duration, int? usageCount, params object[] args)
        {
            var definition = StatusEffectDefinition.Get(definitionName);
            if (!definition)
            {
                // An unknown name logs and does nothing, and no event is raised.
                Debug.LogWarning($"[상태효과] There is no status effect named <{definitionName}>.");
                return;
            }

            Apply(definition, typeOfGiver, objectOfGiver, duration, usageCount, args);
        }

        public void Apply(StatusEffectDefinition definition, StatusEffect.GiverType typeOfGiver, object objectOfGiver,
            float? duration, int? usageCount, params object[] args)
        {
            Add(definition.Create(typeOfGiver, objectOfGiver, duration, usageCount, args));
            // Raised even when Start refused the effect and nothing was added.
            OnRefresh?.Invoke();
        }

        public void Release(string definitionName)
        {
            var statusEffect = Get(definitionName);
            if (statusEffect != null)
            {
                Remove(statusEffect);
                OnRefresh?.Invoke();
            }
        }

        /// <summary>
        /// A missing definition is looked up by a null name.
        /// </summary>
        public void Release(StatusEffectDefinition definition) => Release(definition ? definition.Name : null);

        public void ReleaseAll()
        {
            // Iterates a copy because Remove changes the list.
            foreach (var statusEffect in _statusEffects.ToArray())
            {
                Remove(statusEffect);
            }
            OnRefresh?.Invoke();
        }

        public bool Contains(string definitionName) => Get(definitionName) != null;

        public bool Contains(StatusEffectDefinition definition) => definition && Contains(definition.Name);

        public StatusEffect Get(string definitionName) => _statusEffects.FirstOrDefault(x => x.DefinitionName == definitionName);

        public StatusEffect Get(StatusEffectDefinition definition) => definition ? Get(definition.Name) : null;

        /// <summary>
        /// Releases what has run out after a change of durations or counts, then tells the views.
        /// </summary>
        public void Refresh()
        {
            // Exhausted means duration 0 or uses 0, so a negative duration or use count is never
            // released here.
            foreach (var statusEffect in _statusEffects.Where(IsExhausted).ToArray())
            {
                Remove(statusEffect);
            }
            OnRefresh?.Invoke();
        }

        /// <summary>
        /// Replaces the effects with the saved ones (null entries are skipped).
        /// </summary>
        public void OnLoad(IEnumerable<StatusEffect> statusEffects)
        {
            // Each current effect gets End and OnRelease before the saved ones are added.
            foreach (var statusEffect in _statusEffects.ToArray())
            {
                Remove(statusEffect);
            }

            foreach (var statusEffect in statusEffects)
            {
                if (statusEffect != null)
                {
                    // Goes through Add, so saved effects are started again, later duplicates of a
                    // name replace earlier ones, and ones already spent are dropped at once.
                    Add(statusEffect);
                }
            }
            OnRefresh?.Invoke();
        }

        private void Update()
        {
            // Durations stand still while game time is paused.
            if (PauseController.IsGameTimePaused || _statusEffects.Count == 0)
            {
                return;
            }

            var deltaTime = UnityEngine.Time.deltaTime;
            var expired = false;
            foreach (var statusEffect in _statusEffects)
            {
                // Only positive durations count down, so zero or negative ones never tick.
                if (statusEffect.Duration > 0f)
                {
                    // Clamped to exactly 0 so IsExhausted's equality test catches it: 0.5 left
                    // with a 0.7 frame gives 0, not -0.2.
                    statusEffect.Duration = Mathf.Max(0f, statusEffect.Duration - deltaTime);
                    expired |= statusEffect.Duration <= 0f;
                }
            }

            if (expired)
            {
                // Removal waits until after the loop, since the list is being enumerated.
                Refresh();
            }
        }

        private void Add(StatusEffect statusEffect)
        {
            var existing = Get(statusEffect.DefinitionName);
            if (existing != null)
            {
                // The old effect is ended before the new one starts, and stays removed even when
                // Start refuses the new one.
                Remove(existing);
            }

            if (!statusEffect.Start(this))
            {
                return;
            }

            _statusEffects.Add(statusEffect);
            OnApply?.Invoke(statusEffect);

            // An effect spent by its start (a duration of 0, such as an instant recovery) ends at once.
            if (IsExhausted(statusEffect))
            {
                Remove(statusEffect);
            }
        }

        private void Remove(StatusEffect statusEffect)
        {
            // Ignores effects no longer listed, so End and OnRelease never run twice for one
            // effect.
            if (!_statusEffects.Remove(statusEffect))
            {
                return;
            }

            statusEffect.End(this);
            OnRelease?.Invoke(statusEffect);
        }

        private static bool IsExhausted(StatusEffect statusEffect) => statusEffect.Duration == 0f || statusEffect.UsageCount == 0;
    }
}
