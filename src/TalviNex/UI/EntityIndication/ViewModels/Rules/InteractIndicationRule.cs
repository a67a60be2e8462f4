/*
 * Shows the indicator while its Interactable is targeted, driven by the target and untarget
 * events. When _updateVisibilityWhileTargeted is set, targeting also starts a per-frame loop on
 * the global coroutine runner. That loop keeps requesting visibility updates until untargeting
 * clears _isTargeted.
 */
using System;
using System.Collections;
using TalviNex.Interaction;
using TriInspector;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    [Serializable]
    public class InteractIndicationRule : EntityIndicationRule
    {
        /// <summary>
        /// 타겟 되어있는 동안 계속 갱신 문제 해결을 위해서 예외처리
        ///
        /// 컨테이너는 문을 열고 난 후가 문제
        /// </summary>
        [SerializeField]
        private bool _updateVisibilityWhileTargeted = false;
        
        /// <summary>
        /// 타겟 되었는지 체크
        /// </summary>
        private bool _isTargeted = false;

        [field: Required]
        [field: SerializeField]
        public Interactable Interactable { get; private set; }

        /// <summary>
        /// Falls back to no type (0) when no Interactable is assigned.
        /// </summary>
        private InteractionType _interactionType => Interactable ? Interactable.InteractionType : default(InteractionType);

        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            if (Interactable)
            {
                Interactable.TargetEvent.AddListener(Interactable_Targeted);
                Interactable.UntargetEvent.AddListener(Interactable_Untargeted);
            }
            // Reset here so a rule that is initialized again does not start out qualified.
            _isTargeted = false;
        }

        private void Interactable_Targeted(GameObject sender)
        {
            _isTargeted = true;
            if (_updateVisibilityWhileTargeted)
            {
                // The loop runs on GlobalCoroutineRunner, not on this rule, and ends by itself one
                // frame after _isTargeted becomes false.
                GlobalCoroutineRunner.StartCoroutine(UpdateVisibility());
            }
            else
            {
                RequestUpdateVisibility();
            }
        }
        
        private void Interactable_Untargeted()
        {
            _isTargeted = false;
            RequestUpdateVisibility();
        }
        
        private IEnumerator UpdateVisibility()
        {
            // Requests a re-evaluation every frame while targeted. The loop exits on the first
            // frame after Interactable_Untargeted or OnDispose clears the flag.
            while (_isTargeted)
            {
                RequestUpdateVisibility();
                yield return null;
            }
        }

        public override bool IsQualified()
        {
            return _isTargeted;
        }

        protected override void OnDispose()
        {
            if (Interactable)
            {
                Interactable.TargetEvent.RemoveListener(Interactable_Targeted);
                Interactable.UntargetEvent.RemoveListener(Interactable_Untargeted);
            }
            // Clearing the flag also ends any per-frame loop started by the targeted handler.
            _isTargeted = false;
        }
    }
}
