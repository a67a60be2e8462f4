/*
 * Drives a stepped progress gauge whose step markers are rebuilt whenever TotalStep changes. The
 * fill colour can switch between the view's default and a configured special colour.
 */
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;

namespace TalviNex.UI.Manufacture
{
    public class ManufactureProgressionGaugeUIViewModel : GaugeUIViewModel<GaugeStepUIModel>
    {
        [SerializeField]
        private int _totalStep;
        [SerializeField]
        private Color _specialColor;
        
        public int TotalStep
        {
            get => _totalStep;
            set
            {
                _totalStep = value;
                SetupSteps();
            }
        }

        protected override void Awake()
        {
            SetupSteps();
        }

        public void SetGaugePrimaryColorBackToDefault()
        {
            _view.PrimaryFillColor = _view.DefaultPrimaryFillColor;
        }

        public void SetGaugePrimaryColorToSpecial()
        {
            _view.PrimaryFillColor = _specialColor;
        }

        /// <summary>
        /// Markers sit between steps, so N steps give N-1 positions at i/N. With 4 steps they are
        /// 0.25, 0.5 and 0.75. With 0 or 1 step the list is empty, and Max keeps the divisor at
        /// least 1.
        /// </summary>
        private void SetupSteps()
        {
            List<float> positions = new List<float>();
            base.Awake();
            int totalSteps = _totalStep;
            float denominator = Mathf.Max(totalSteps, 1);
            totalSteps -= 1;
            for (int i = 0; i < totalSteps; i++)
            {
                positions.Add((i + 1) / denominator);
            }
            _view.SetStepPositions(positions);
        }
    }
}
