using TalviNex.Layered2DSystem;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using static NaughtyAttributes.ShowIfAttribute;
using Object = UnityEngine.Object;

namespace TalviNex.Interaction
{
    /// <summary>
    /// Search compares hit colliders against Collider, so each interactable needs one.
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class Interactable : MonoBehaviour
    {
        [SerializeField] private InteractionType _interactionType = InteractionType.Default;

        [SerializeField] private bool _useSpecialAction = false;

        /// <summary>
        /// Filter checked during search; by default everything passes, and assigning it replaces
        /// the default.
        /// </summary>
        public Func<Interactor, bool> IsCanInteract = (Interactor interactor) => true;

        [field: SerializeField]
        public Collider2D Collider { get; private set; }

        public InteractionType InteractionType => _interactionType;

        /// <summary>
        /// Looked up by action name on every access; null if the action map does not contain it.
        /// </summary>
        public static InputAction DefaultInputAction => GameInputManager.PlayerInput.actions.FindAction("Playing/Action");
        public static InputAction SpecialInputAction => GameInputManager.PlayerInput.actions.FindAction("Playing/SpecialAction");

        public InputAction InteractInputAction => _useSpecialAction ? SpecialInputAction : DefaultInputAction;

        public InteractorEvent OnInteract = new InteractorEvent();
        [SerializeField] private GameObjectEvent OnTargeted = new GameObjectEvent();
        [SerializeField] private UnityEvent OnUntargeted = new UnityEvent();

        public GameObjectEvent TargetEvent => OnTargeted;
        public UnityEvent UntargetEvent => OnUntargeted;

        /// <summary>
        /// interactable 범위 벗어 났을 때 발생하는 이벤트
        /// </summary>
        public event Action OnOutOfBounds = () => { };

        /// <summary>
        /// Falls back to the first Collider2D on this object when none is set in the Inspector.
        /// </summary>
        protected virtual void Awake()
        {
            if (!Collider)
                Collider = GetComponent<Collider2D>();
        }

        #region Interact
        /// <summary>
        /// 상호작용 처리
        /// </summary>
        public void Interact(GameObject interactor, string label = "")
        {
            OnInteract.Invoke(interactor, label);
        }
        #endregion

        #region Target/Untarget

        /// <summary>
        /// 상호작용 타겟으로 설정
        /// </summary>
        public void Target(Interactor interactor)
        {
            OnTargeted.Invoke(interactor.gameObject);
        }


        /// <summary>
        /// 상호작용 타겟에서 해제
        /// </summary>
        public void Untarget(Interactable newTarget, Collider2D[] searchedColliders)
        {
            bool isNewTargetNull = newTarget == null;
            // The this check guards against a destroyed object. The target counts as searched when
            // its collider is in the array; Search clears the shared buffer past the last hit.
            bool isCurrentTargetSearched = (this) && Array.Exists(searchedColliders, x => x == Collider); // 자신을 감쌀 team & layer 에 의해 찾아졌는지 판정.
            // Out of bounds when no target is left or this one was not searched again. Non-short-circuit
            // OR; both flags are already computed.
            if (isNewTargetNull | !isCurrentTargetSearched)
            {
                OnOutOfBounds.Invoke();
            }
            Untarget();
        }
        /// <summary>
        /// 상호작용 타겟에서 해제
        /// </summary>
        public void Untarget()
        {
            OnUntargeted.Invoke();
        }

        /// <summary>
        /// Everything Search needs from the caller. OverlapColliders is a reused buffer whose
        /// length caps the number of hits.
        /// </summary>
        public interface ISearchModule
        {
            public Collider2D Collider { get; }
            public Interactor Interactor { get; }
            public InteractionTypeFilter InteractionFilter { get; }
            public Transform Pivot { get; }
            public ContactFilter2D ContactFilter { get; }
            public Collider2D[] OverlapColliders { get; }
            public bool UseLayered2D { get; } 
            public ILayered2D LayeredObject { get; } 
        }

        /// <summary>
        /// Target 할 Interactable을 찾습니다.
        /// </summary>
        public static Interactable Search(ISearchModule searchModule, out Collider2D[] searchedColliders)
        {
            Interactable newTarget = null;
            float minDistance = float.MaxValue;
            int size = 0;

            if(searchModule.UseLayered2D)
            {
                // Returns the number of hits written into the buffer; hits beyond its length are
                // dropped.
                size = Layered2DPhysics.OverlapCollider(searchModule.LayeredObject.ZPosition, searchModule.Collider, searchModule.ContactFilter, searchModule.OverlapColliders);
            }
            else
            {
                size = Physics2D.OverlapCollider(searchModule.Collider, searchModule.ContactFilter, searchModule.OverlapColliders);
            }

            // Only the first size entries are current; the rest, left from earlier searches, is cleared.
            Array.Clear(searchModule.OverlapColliders, size, searchModule.OverlapColliders.Length - size);
            for (int i = 0; i < size; i++)
            {
                Collider2D hit = searchModule.OverlapColliders[i];

                // Interactable 여부 확인
                if (hit.TryGetComponent(out Interactable interactable))
                {
                    // An empty filter matches nothing.
                    if (searchModule.InteractionFilter == 0)
                        continue;

                    // 필터에 등록된 타입인지
                    if (((int)searchModule.InteractionFilter & (int)interactable.InteractionType) <= 0)
                        continue;

                    // 상호작용 가능한지 여부
                    if (interactable.IsCanInteract(searchModule.Interactor) == false)
                        continue;

                    // 거리 계산
                    float distanceSqr = ((Vector2)(hit.transform.position - searchModule.Pivot.position)).sqrMagnitude;

                    // 가장 가까운 Interactable을 선택
                    if (minDistance > distanceSqr)
                    {
                        minDistance = distanceSqr;
                        newTarget = interactable;
                    }
                }
            }

            // Hands back the whole shared buffer, not a trimmed copy, so callers must not keep it
            // across searches.
            searchedColliders = searchModule.OverlapColliders;
            return newTarget;
        }
        #endregion
    }
}
