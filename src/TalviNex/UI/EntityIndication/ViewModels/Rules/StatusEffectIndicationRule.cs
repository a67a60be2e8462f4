/*
 * Shows the indicator while the bound StatusEffectIndicatorUIViewModel has indicators to display.
 * The rule hands its StatusEffectHandler to that view model and re-evaluates visibility on each
 * OnStatusUpdated, leaving the view model to decide what counts as a displayed effect.
 */
using System;
using TalviNex.UI.EntityIndication.ViewModels.Indicators;
using TriInspector;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    [Serializable]
    public class StatusEffectIndicationRule : EntityIndicationRule
    {
        [field: Required]
        [field: SerializeField]
        public StatusEffectHandler StatusEffectHandler { get; private set; }

        [field: Header("바인딩 할 뷰 모델")]
        [field: Required]
        [field: SerializeField]
        public StatusEffectIndicatorUIViewModel StatusEffectIndicatorViewModel { get; private set; }

        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            if (StatusEffectIndicatorViewModel)
            {
                // The handler is passed even when null. After this, OnStatusUpdated drives every
                // later visibility update.
                StatusEffectIndicatorViewModel.SetupHandler(StatusEffectHandler);
                StatusEffectIndicatorViewModel.OnStatusUpdated += RequestUpdateVisibility;
            }
        }

        public override bool IsQualified()
        {
            // With no view model nothing can be displayed, so the rule never qualifies.
            if (!StatusEffectIndicatorViewModel)
            {
                return false;
            }
            
            return StatusEffectIndicatorViewModel.HasIndicators;
        }

        protected override void OnDispose()
        {
            if (StatusEffectIndicatorViewModel)
            {
                StatusEffectIndicatorViewModel.ReleaseHandler();
                StatusEffectIndicatorViewModel.OnStatusUpdated -= RequestUpdateVisibility;
            }   
        }
    }
}
