/*
 * Shows the indicator from the moment a hold starts until that hold completes, ends or fails. The
 * rule also hands its Holdable to the bound HoldingIndicatorUIViewModel, so the gauge follows the
 * same object. _shouldVisible is its only state: each holdable event sets or clears it and then
 * requests a re-evaluation.
 */
using System;
using TalviNex.UI.EntityIndication.ViewModels.Indicators;
using TriInspector;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    [Serializable]
    public class HoldableIndicationRule : EntityIndicationRule
    {
        [field: Required]
        [field: SerializeField]
        public Holdable Holdable { get; private set; }

        [field: Header("바인딩 할 뷰 모델")]
        [field: Required]
        [field: SerializeField] public HoldingIndicatorUIViewModel HoldingIndicatorViewModel { get; private set; }

        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            if (HoldingIndicatorViewModel)
            {
                // The view model is bound even when Holdable is null; in that case SetupHoldable
                // only clears any previous binding.
                HoldingIndicatorViewModel.SetupHoldable(Holdable);
            }
            
            if (Holdable)
            {
                Holdable.OnHoldingStart.AddListener(Show);
                Holdable.OnHoldingCompleted.AddListener(Hide);
                Holdable.OnHoldingEnded.AddListener(Hide);
                Holdable.OnHoldingFailure.AddListener(Hide);
            }
        }
        
        /// <summary>
        /// Starts false, so the indicator stays hidden until the first OnHoldingStart after
        /// initialization.
        /// </summary>
        private bool _shouldVisible = false;
        
        private void Show()
        {
            _shouldVisible = true;
            RequestUpdateVisibility();
        }

        private void Hide()
        {
            _shouldVisible = false;
            RequestUpdateVisibility();
        }

        public override bool IsQualified()
        {
            // Needs both a live Holdable and an active hold, so a destroyed holdable reads as not
            // qualified at the next evaluation even if no end event arrived.
            return Holdable && _shouldVisible;
        }

        protected override void OnDispose()
        {
            if (HoldingIndicatorViewModel)
            {
                HoldingIndicatorViewModel.ReleaseHoldable();
            }
            
            if (Holdable)
            {
                Holdable.OnHoldingStart.RemoveListener(Show);
                Holdable.OnHoldingCompleted.RemoveListener(Hide);
                Holdable.OnHoldingEnded.RemoveListener(Hide);
                Holdable.OnHoldingFailure.RemoveListener(Hide);
            }
        }
    }
}
