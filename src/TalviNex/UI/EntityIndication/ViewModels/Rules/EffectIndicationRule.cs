/*
 * Qualifies an indicator while a chosen container object has at least one child, such as a spawned
 * effect. A helper component on the container reports child changes back to the rule, which then
 * asks the indicator to re-evaluate.
 */
using System;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    [Serializable]
    public class EffectIndicationRule : EntityIndicationRule
    {
        [field: SerializeField]
        public GameObject EffectContainer { get; private set; }
        
        private Binder _binder;

        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            base.OnInitialize(indicator);

            if (EffectContainer)
            {
                // Reuses a Binder already on the container and rebinds it to this rule instead of
                // adding another.
                if (!EffectContainer.TryGetComponent(out _binder))
                {
                    _binder = EffectContainer.AddComponent<Binder>();
                }

                _binder.Bind(this);
            }

            // Re-evaluates once immediately, since children present before binding raise no change
            // message.
            RequestUpdateVisibility();
        }

        public override bool IsQualified()
        {
            // Without a container there is no Binder, so the rule never qualifies.
            if (!_binder)
                return false;
            return _binder.HasEffect();
        }

        protected override void OnDispose()
        {
            if (_binder)
            {
                UnityEngine.Object.Destroy(_binder);
                _binder = null;
            }
        }

        private class Binder : MonoBehaviour
        {
            private EffectIndicationRule _rule;

            public void Bind(EffectIndicationRule rule)
            {
                _rule = rule;
            }

            public bool HasEffect()
            {
                return transform.childCount > 0;
            }

            private void OnTransformChildrenChanged()
            {
                _rule?.RequestUpdateVisibility();
            }
        }
    }
}
