/*
 * Sizes a mana flame's 2D light, trigger collider and particle shape, and shrinks them while the
 * status effect handler has an effect applied. The handler's apply and release events swap between
 * the reduced and default radii, then raise OnDarknessApply or OnDarknessRelease for listeners
 * such as the flame controller. The trigger calls OnEnter and OnExit on colliders tagged
 * ManaFlammable that carry IManaFlammableObject.
 */
using TalviNex.Utilities.CoroutineEvent;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class ManaFlameLightController : MonoBehaviour
    {
        // EVENTS
        public event UnityAction<ManaFlameLightController> OnDarknessApply
        {
            add => _onDarknessApply.AddListener(value);
            remove => _onDarknessApply.RemoveListener(value);
        }

        public event UnityAction<ManaFlameLightController> OnDarknessRelease
        {
            add => _onDarknessRelease.AddListener(value);
            remove => _onDarknessRelease.RemoveListener(value);
        }



        // PRIVATE FIELDS
        [FormerlySerializedAs("_outerRadius")]
        [SerializeField]
        [NaughtyAttributes.Label("기본 외부 반지름")]
        private float _defaultOuterRadius;
        [FormerlySerializedAs("_innerRadius")]
        [SerializeField]
        [NaughtyAttributes.Label("기본 내부 반지름")]
        private float _defaultInnerRadius;
        [SerializeField]
        [NaughtyAttributes.Label("어둠에 영향을 받았을 때에 외부 반지름")]
        private float _outerRadiusAffectedByDarkness;
        [SerializeField]
        [NaughtyAttributes.Label("어둠에 영향을 받았을 때에 내부 반지름")]
        private float _innerRadiusAffectedByDarkness;
        [SerializeField]
        private UnityEngine.Rendering.Universal.Light2D _light2D;
        [FormerlySerializedAs("_circleCollider2D")]
        [SerializeField]
        private CircleCollider2D _manaFlameTrigger;
        [SerializeField]
        private CircleCollider2D _statusEffectListenerTrigger;
        [SerializeField]
        private ParticleSystem _particleSystem;
        [SerializeField]
        private StatusEffectHandler _statusEffectHandler;
        [SerializeField]
        private UnityEvent<ManaFlameLightController> _onDarknessApply;
        [SerializeField]
        private UnityEvent<ManaFlameLightController> _onDarknessRelease;



        // PRIVATE METHODS
        private void OnValidate()
        {
            // OnValidate runs in the editor when values change. The listener trigger always takes
            // the default outer radius and is left alone by the radius swap.
            _statusEffectListenerTrigger.radius = _defaultOuterRadius;
            // Inner is set first because SetOuterRadius clamps the light's inner radius to the
            // outer one.
            SetInnerRadius(_defaultInnerRadius);
            SetOuterRadius(_defaultOuterRadius);
        }

        private void SetOuterRadius(float outerRadius)
        {
            _light2D.pointLightOuterRadius = outerRadius;
            // Keeps inner within outer: an inner radius of 3 with an outer radius of 2 becomes 2.
            _light2D.pointLightInnerRadius = Mathf.Min(_light2D.pointLightInnerRadius, outerRadius);
            _manaFlameTrigger.radius = outerRadius;
            // ShapeModule is a struct that writes through to its particle system, so setting the
            // copy's radius takes effect.
            var shape = _particleSystem.shape;
            shape.radius = outerRadius;
        }

        private void SetInnerRadius(float innerRadius)
        {
            _light2D.pointLightInnerRadius = innerRadius;
        }

        private void OnEnable()
        {
            _statusEffectHandler.OnApply += SetRadiusAffectedByDarkness;
            _statusEffectHandler.OnRelease += SetDefaultRadius;
        }

        private void OnDisable()
        {
            _statusEffectHandler.OnApply -= SetRadiusAffectedByDarkness;
            _statusEffectHandler.OnRelease -= SetDefaultRadius;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only tagged colliders are checked for the interface; untagged ones are skipped even
            // if they implement it.
            if (!other.CompareTag("ManaFlammable"))
            {
                return;
            }

            if (other.TryGetComponent<IManaFlammableObject>(out var manaFlammableObject))
            {
                manaFlammableObject.OnEnter();
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!other.CompareTag("ManaFlammable"))
            {
                return;
            }

            if (other.TryGetComponent<IManaFlammableObject>(out var manaFlammableObject))
            {
                manaFlammableObject.OnExit();
            }
        }

        /// <summary>
        /// Both handlers ignore which status effect fired: any apply shrinks the radii and any
        /// release restores them.
        /// </summary>
        private void SetRadiusAffectedByDarkness(StatusEffect _)
        {
            SetInnerRadius(_innerRadiusAffectedByDarkness);
            SetOuterRadius(_outerRadiusAffectedByDarkness);
            _onDarknessApply?.Invoke(this);
        }

        private void SetDefaultRadius(StatusEffect _)
        {
            SetInnerRadius(_defaultInnerRadius);
            SetOuterRadius(_defaultOuterRadius);
            _onDarknessRelease?.Invoke(this);
        }
    }
}
