/*
 * Gives a character a light for the lifetime of the effect. The definition asset holds the
 * Illuminant prefab and the default radius and color. Create makes a private effect that copies
 * the prefab and reads radius and color from args. Start instantiates the prefab under the
 * subject's parent and switches it on, and End switches it off. End acts only on an instance that
 * Start created.
 */
using System.Linq;
using UnityEngine;
// ReSharper disable ClassNeverInstantiated.Local

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/LuminousStatusEffectDefinition", order = -700)]
    public class LuminousStatusEffectDefinition : StatusEffectDefinition
    {
        public Illuminant _illuminantPrefab;
        public float DefaultRadius = 1.0f;
        
        public Color DefaultColor = Color.white;
        
        public override StatusEffect Create(
            StatusEffect.GiverType typeOfGiver,
            object objectOfGiver,
            float? duration,
            int? usageCount,
            params object[] args)
        {
            return new LuminousStatusEffect(
                this,
                typeOfGiver,
                objectOfGiver,
                duration,
                usageCount,
                args);
        }

        private class LuminousStatusEffect : StatusEffect
        {
            private Illuminant _illuminantPrefab;
            private Illuminant _illuminantInstance;
            
            private float _radius;
            private Color _color;

            public LuminousStatusEffect()
            {
            }

            public LuminousStatusEffect(
                LuminousStatusEffectDefinition definition,
                GiverType typeOfGiver,
                object objectOfGiver,
                float? duration,
                int? usageCount,
                params object[] args) : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
            {
                _illuminantPrefab = definition._illuminantPrefab;
                
                // args[0] must be a boxed float, or else null or absent. A missing or null element
                // yields the default radius, while a boxed value of another type, even an int,
                // throws InvalidCastException.
                _radius = (float?)args.ElementAtOrDefault(0) ?? definition.DefaultRadius ;
                // Same rule for args[1]: it must be a boxed Color or null, or the default color is
                // used.
                _color = (Color?)args.ElementAtOrDefault(1) ?? definition.DefaultColor;
            }

            public override bool Start(StatusEffectHandler subject)
            {
                // Fails when there is no prefab or no parent, because the light is attached to the
                // parent rather than to the handler itself.
                if (_illuminantPrefab == null ||
                    subject.transform.parent == null)
                {
                    return false;
                }

                // worldPositionStays is false, so the prefab's local position, rotation and scale
                // are kept relative to the parent.
                _illuminantInstance = Instantiate(_illuminantPrefab, subject.transform.parent, false);
                _illuminantInstance.On(_radius, _color);
                return true;
            }

            public override void End(StatusEffectHandler subject)
            {
                // Skips Off when Start failed or never ran, since the instance is then still null.
                if (_illuminantInstance != null)
                {
                    _illuminantInstance.Off();
                }
            }
        }
    }
}
