/*
 * Compares the view's primary amount with each step's position whenever that amount changes. It
 * broadcasts qualified or disqualified only on a crossing, and keeps the fill percentage of
 * GaugeStepUIModel steps up to date.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components
{
    /// <summary>
    /// Watches its gauge and tells each step when the gauge passes its position (qualified) or falls back below
    /// it (disqualified).
    /// </summary>
    public abstract class GaugeUIViewModel<TStepModel> : UIViewModel<GaugeUIView> where TStepModel : IGaugeStepModelSchema
    {
        [SerializeField] protected List<TStepModel> _steps = new List<TStepModel>();

        /// <summary>
        /// Indices of the steps that are currently qualified. The set is kept through UnbindViews,
        /// so after a rebind only steps whose state changed broadcast again.
        /// </summary>
        private readonly HashSet<int> _qualifiedSteps = new HashSet<int>();

        public IReadOnlyList<TStepModel> Steps => _steps;

        protected override void BindViews()
        {
            if (!_view)
                return;

            _view.OnPrimaryAmountChanged += EvaluateSteps;
            // Evaluates once on bind, so steps already at or below the current amount broadcast
            // qualified straight away.
            EvaluateSteps(_view.PrimaryAmount);
        }

        protected override void UnbindViews()
        {
            if (_view)
                _view.OnPrimaryAmountChanged -= EvaluateSteps;
        }

        private void EvaluateSteps(float amount)
        {
            for (int i = 0; i < _steps.Count; i++)
            {
                var step = _steps[i];
                if (step is GaugeStepUIModel model)
                    model.Percentage = step.Position > 0f ? Mathf.Clamp01(amount / step.Position) : 1f;

                var qualified = amount >= step.Position;
                // HashSet.Add and Remove return false when nothing changes, which keeps a step
                // from broadcasting twice in a row.
                if (qualified && _qualifiedSteps.Add(i))
                    step.BroadcastQualified();
                else if (!qualified && _qualifiedSteps.Remove(i))
                    step.BroadcastDisqualified();
            }
        }
    }
}
