/*
 * Holds one current target and swaps it when Target is called. The order of events is
 * OnTargetChanged, then the old target's Untarget (which can raise its out-of-bounds event), then
 * OnTargeted, then the new target's Target. Interact first asks PriorityInterruptInteraction for
 * an interrupt at level 0, then forwards this Interactor's GameObject and label to the target.
 */
using NaughtyAttributes;
using TalviNex.Utility;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Interaction
{
    public class Interactor : MonoBehaviour
    {
        [SerializeField] private string _label;

        public string Label => _label;
        public Interactable TargetInteractable { get; private set; } = null;
        public UnityEvent<Interactable, Interactable, Collider2D[]> OnTargetChanged = new();
        public event Action<Interactable> OnTargeted;
        public UnityEvent<Interactable> OnInteract = new();

        /// <summary>
        /// 상호작용할 타겟을 정합니다.
        /// </summary>
        public void Target(Interactable newTarget, Collider2D[] searchedColliders)
        {
            // Reference comparison, so repeated searches returning the same target raise nothing.
            // A destroyed old target with a null new one still counts as a change.
            if (!ReferenceEquals(TargetInteractable, newTarget))
            {
                // Raised before the property is updated, so listeners still see the old target
                // there.
                OnTargetChanged.Invoke(TargetInteractable, newTarget, searchedColliders);
                // 이전 타겟의 선택 취소 VFX 생성 
                if (TargetInteractable != null)
                {
                    TargetInteractable.Untarget(newTarget,searchedColliders);
                }

                // 새로운 타겟 설정
                TargetInteractable = newTarget;
                OnTargeted?.Invoke(TargetInteractable);

                // 새로운 타겟의 선택 VFX 생성
                if (newTarget != null)
                {
                    newTarget.Target(this);
                }
            }
        }

        /// <summary>
        /// 상호작용 타겟을 선택 취소
        /// </summary>
        public void Untarget()
        {
            // The parameterless Untarget on the target skips the out-of-bounds check.
            if (TargetInteractable != null)
                TargetInteractable.Untarget();
            TargetInteractable = null;
        }

        /// <summary>
        /// 넘겨 받은 대상과 상호작용
        /// </summary>
        public void Interact(Interactable target)
        {
            // Interrupt 가능한지 체크
            if (!PriorityInterruptInteraction.TrySetInterrupt(0))
                return;

            // A null target is ignored once the interrupt has been granted.
            if (target != null)
            {
                Transform interactableRoot = target.transform.FindObjectParent();

                OnInteract.Invoke(target);
                // Logs the root's name when FindObjectParent returns one, otherwise the target's
                // own name.
                Debug.Log($"[상호작용] {name}이 {(interactableRoot != null ? interactableRoot.name : target.transform.name)}과의 상호작용을 시작합니다.",
                    target.gameObject);
                target.Interact(gameObject, Label);
            }
        }
    }
}
