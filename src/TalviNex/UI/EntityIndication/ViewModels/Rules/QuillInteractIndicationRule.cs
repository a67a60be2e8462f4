/*
 * Shows the quill indicator while either of two interactables is targeted: the Drawable or the
 * separate Undrawable interactable. Both feed the same target and untarget handlers, which set one
 * shared flag and request a re-evaluation. The Drawable is also handed to the bound
 * QuillIndicatorUIViewModel on initialization and released on disposal.
 */
using System;
using TalviNex.Interaction;
using TalviNex.UI.EntityIndication.ViewModels.Indicators;
using TriInspector;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    [Serializable]
    public class QuillInteractIndicationRule : EntityIndicationRule
    {
        /// <summary>
        /// 타겟 되었는지 체크
        /// </summary>
        public bool _isTargeting = false;

        /// <summary>
        /// 그림이 가능한 Drawable
        /// </summary>
        [field: Required]
        [field: SerializeField]
        public Drawable Drawable { get; private set; }
        
        [field: Required]
        [field: SerializeField] 
        public Interactable Undrawable { get; private set; }
        
        [field: Header("바인딩 할 뷰 모델")]
        [field: Required]
        [field: SerializeField] public QuillIndicatorUIViewModel QuillIndicatorViewModel { get; private set; }

        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            if (QuillIndicatorViewModel)
            {
                // The view model is set up even when Drawable is null.
                QuillIndicatorViewModel.SetupDrawable(Drawable);
            }
            
            if (Drawable)
            {
                Drawable.TargetEvent.AddListener(OnTargeted);
                Drawable.UntargetEvent.AddListener(OnUntargeted);
            }
            
            if (Undrawable)
            {
                Undrawable.TargetEvent.AddListener(OnTargeted);
                Undrawable.UntargetEvent.AddListener(OnUntargeted);
            }

            _isTargeting = false;
        }

        /// <summary>
        /// Both sources share one flag, so the latest event decides: an untarget from either source
        /// clears the flag even if the other source is still targeted.
        /// </summary>
        private void OnTargeted(GameObject interactor)
        {
            _isTargeting = true;
            RequestUpdateVisibility();
        }
        
        private void OnUntargeted()
        {
            _isTargeting = false;
            RequestUpdateVisibility();
        }

        public override bool IsQualified()
        {
            return _isTargeting;
        }

        protected override void OnDispose()
        {
            if (QuillIndicatorViewModel)
            {
                QuillIndicatorViewModel.ReleaseDrawable();
            }
            
            if (Drawable)
            {
                Drawable.TargetEvent.RemoveListener(OnTargeted);
                Drawable.UntargetEvent.RemoveListener(OnUntargeted);
            }
            
            if (Undrawable)
            {
                Undrawable.TargetEvent.RemoveListener(OnTargeted);
                Undrawable.UntargetEvent.RemoveListener(OnUntargeted);
            }
            
            // Cleared so the rule starts untargeted if it is initialized again.
            _isTargeting = false;
        }
    }
}
