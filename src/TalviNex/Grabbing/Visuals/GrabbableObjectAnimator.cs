/*
 * Drives an Animator from a GrabbableObject's events. Grab, release, snap and the four trigger
 * notifications each set a trigger, and direction updates set two floats. Parameter names are
 * picked in the inspector, and OnValidate turns them into hashes stored beside them, so runtime
 * calls use only the hashes. OnEnable resolves both components and subscribes eight handlers;
 * OnDisable removes those same eight and resets all seven triggers. A hash of 0, which is also an
 * unfilled field's default, makes the matching handler skip the Animator.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Grabbing.Visuals
{
    /// <summary>
    /// RequireComponent makes the editor add both components. OnEnable still checks them and
    /// disables this component if either is missing.
    /// </summary>
    [RequireComponent(typeof(GrabbableObject))]
    [RequireComponent(typeof(Animator))]
    public class GrabbableObjectAnimator : MonoBehaviour
    {
        private const string FOLDOUT_MAPPING_PARAMETERS = "파라미터 설정";

        /// <summary>
        /// The AnimatorParam dropdown lists the parameters of _animator filtered by type. The
        /// chosen name is only text until OnValidate hashes it.
        /// </summary>
        [Foldout(FOLDOUT_MAPPING_PARAMETERS)]
        [Label("방향 X (float)")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Float)]
        public string Param_DirectionX;

        [Foldout(FOLDOUT_MAPPING_PARAMETERS)]
        [Label("방향 Y (float)")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Float)]
        public string Param_DirectionY;

        private const string FOLDOUT_MAPPING_TRIGGERS = "트리거 설정";

        [Foldout(FOLDOUT_MAPPING_TRIGGERS)]
        [Label("들려질 때")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Trigger)]
        public string Param_OnGrab;

        [Foldout(FOLDOUT_MAPPING_TRIGGERS)]
        [Label("놓였을 때")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Trigger)]
        public string Param_OnRelease;

        [Foldout(FOLDOUT_MAPPING_TRIGGERS)]
        [Label("스냅 > 고정될 때")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Trigger)]
        public string Param_OnSnap;

        [Foldout(FOLDOUT_MAPPING_TRIGGERS)]
        [Label("오브젝트 트리거 > 들어올 때")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Trigger)]
        public string Param_OnTriggerEnter;

        [Foldout(FOLDOUT_MAPPING_TRIGGERS)]
        [Label("오브젝트 트리거 > 나올 때")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Trigger)]
        public string Param_OnTriggerExit;

        [Foldout(FOLDOUT_MAPPING_TRIGGERS)]
        [Label("오브젝트 트리거 > 놓였을 때")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Trigger)]
        public string Param_OnTriggerLand;

        [Foldout(FOLDOUT_MAPPING_TRIGGERS)]
        [Label("오브젝트 트리거 > 들려질 때")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Trigger)]
        public string Param_OnTriggerRise;

        /// <summary>
        /// Found with TryGetComponent in OnEnable and never serialized.
        /// </summary>
        private GrabbableObject _grabbableObject;

        [SerializeField]
        [Label("정보를 수신 할 애니메이터")]
        private Animator _animator;

        /// <summary>
        /// These hashes are written only by OnValidate, which runs in the editor. Changing a Param_
        /// string from code at runtime leaves its hash stale, so the Animator keeps receiving the
        /// old parameter.
        /// </summary>
        [SerializeField, HideInInspector] private int ParamHash_DirectionX;
        [SerializeField, HideInInspector] private int ParamHash_DirectionY;

        [SerializeField, HideInInspector] private int ParamHash_OnGrab;
        [SerializeField, HideInInspector] private int ParamHash_OnRelease;
        [SerializeField, HideInInspector] private int ParamHash_OnSnap;

        [SerializeField, HideInInspector] private int ParamHash_OnTriggerEnter;
        [SerializeField, HideInInspector] private int ParamHash_OnTriggerExit;
        [SerializeField, HideInInspector] private int ParamHash_OnTriggerLand;
        [SerializeField, HideInInspector] private int ParamHash_OnTriggerRise;

        public Animator Animator => _animator;

        private void OnValidate()
        {
            // StringToHash needs a string, so null names are turned into empty ones first.
            Param_DirectionX ??= string.Empty;
            Param_DirectionY ??= string.Empty;

            Param_OnGrab ??= string.Empty;
            Param_OnRelease ??= string.Empty;
            Param_OnSnap ??= string.Empty;

            Param_OnTriggerEnter ??= string.Empty;
            Param_OnTriggerExit ??= string.Empty;
            Param_OnTriggerLand ??= string.Empty;
            Param_OnTriggerRise ??= string.Empty;

            ParamHash_DirectionX = Animator.StringToHash(Param_DirectionX);
            ParamHash_DirectionY = Animator.StringToHash(Param_DirectionY);
            ParamHash_OnGrab = Animator.StringToHash(Param_OnGrab);
            ParamHash_OnRelease = Animator.StringToHash(Param_OnRelease);
            ParamHash_OnSnap = Animator.StringToHash(Param_OnSnap);
            ParamHash_OnTriggerEnter = Animator.StringToHash(Param_OnTriggerEnter);
            ParamHash_OnTriggerExit = Animator.StringToHash(Param_OnTriggerExit);
            ParamHash_OnTriggerLand = Animator.StringToHash(Param_OnTriggerLand);
            ParamHash_OnTriggerRise = Animator.StringToHash(Param_OnTriggerRise);

            // Falls back to an Animator on this GameObject only when none is assigned; an Animator
            // assigned from elsewhere is kept.
            if (!_animator)
            {
                _animator = GetComponent<Animator>();

                if (!_animator)
                {
                    Debug.LogError(
                        $"[GrabbableObjectAnimator] 사용 가능한 Animator 컴포넌트를 찾을 수 없습니다, 컴포넌트를 추가하거나 인스펙터에서 적용하려는 Animator 컴포넌트를 지정해주세요.");
                }
            }
        }

        protected virtual void OnEnable()
        {
            // Missing components disable this behaviour before any listener is added.
            if (!_grabbableObject && !TryGetComponent<GrabbableObject>(out _grabbableObject))
            {
                Debug.LogError($"[GrabbableObjectAnimator] GrabbableObject 컴포넌트를 찾을 수 없습니다.");
                enabled = false;
                return;
            }

            if (!_animator && !TryGetComponent<Animator>(out _animator))
            {
                Debug.LogError($"[GrabbableObjectAnimator] Animator 컴포넌트를 찾을 수 없습니다.");
                enabled = false;
                return;
            }

            // Eight subscriptions. OnDisable must remove exactly these, so that repeated
            // enable/disable cycles don't stack duplicate handlers.
            _grabbableObject.Event_OnGrab.AddListener(OnGrab);
            _grabbableObject.Event_OnRelease.AddListener(OnRelease);
            _grabbableObject.Event_OnUpdateDirection.AddListener(OnUpdateDirection);
            _grabbableObject.ForwardEvent_OnSnap.AddListener(Forward_OnSnap);
            _grabbableObject.ForwardEvent_OnTriggerEnter.AddListener(Forward_OnTriggerEnter);
            _grabbableObject.ForwardEvent_OnTriggerExit.AddListener(Forward_OnTriggerExit);
            _grabbableObject.ForwardEvent_OnTriggerLand.AddListener(Forward_OnTriggerLand);
            _grabbableObject.ForwardEvent_OnTriggerRise.AddListener(Forward_OnTriggerRise);
        }

        protected void OnDisable()
        {
            if (_grabbableObject)
            {
                _grabbableObject.Event_OnGrab.RemoveListener(OnGrab);
                _grabbableObject.Event_OnRelease.RemoveListener(OnRelease);
                _grabbableObject.Event_OnUpdateDirection.RemoveListener(OnUpdateDirection);
                _grabbableObject.ForwardEvent_OnSnap.RemoveListener(Forward_OnSnap);
                _grabbableObject.ForwardEvent_OnTriggerEnter.RemoveListener(Forward_OnTriggerEnter);
                _grabbableObject.ForwardEvent_OnTriggerExit.RemoveListener(Forward_OnTriggerExit);
                _grabbableObject.ForwardEvent_OnTriggerLand.RemoveListener(Forward_OnTriggerLand);
                _grabbableObject.ForwardEvent_OnTriggerRise.RemoveListener(Forward_OnTriggerRise);
            }

            if (_animator)
            {
                // ResetTrigger uses the names rather than the hashes and skips empty ones.
                // Clearing pending triggers stops an event received just before disabling from
                // playing after re-enable.
                if (!string.IsNullOrEmpty(Param_OnGrab)) { _animator.ResetTrigger(Param_OnGrab); }
                if (!string.IsNullOrEmpty(Param_OnRelease)) { _animator.ResetTrigger(Param_OnRelease); }
                if (!string.IsNullOrEmpty(Param_OnSnap)) { _animator.ResetTrigger(Param_OnSnap); }
                if (!string.IsNullOrEmpty(Param_OnTriggerEnter)) { _animator.ResetTrigger(Param_OnTriggerEnter); }
                if (!string.IsNullOrEmpty(Param_OnTriggerExit)) { _animator.ResetTrigger(Param_OnTriggerExit); }
                if (!string.IsNullOrEmpty(Param_OnTriggerLand)) { _animator.ResetTrigger(Param_OnTriggerLand); }
                if (!string.IsNullOrEmpty(Param_OnTriggerRise)) { _animator.ResetTrigger(Param_OnTriggerRise); }
            }
        }

        /// <summary>
        /// sender is unused. Each trigger handler only checks its hash and then sets the trigger.
        /// </summary>
        public void OnGrab(ObjectGrabber sender)
        {
            if (ParamHash_OnGrab == 0) { return; }
            _animator.SetTrigger(ParamHash_OnGrab);
        }

        public void OnRelease(ObjectGrabber sender)
        {
            if (ParamHash_OnRelease == 0) { return; }
            _animator.SetTrigger(ParamHash_OnRelease);
        }

        public void OnUpdateDirection(ObjectGrabber sender, Vector2 direction)
        {
            // Each axis is written independently, so a mapping with only X set still drives X.
            if (ParamHash_DirectionX != 0) { _animator.SetFloat(ParamHash_DirectionX, direction.x); }
            if (ParamHash_DirectionY != 0) { _animator.SetFloat(ParamHash_DirectionY, direction.y); }
        }

        /// <summary>
        /// The Forward_ handlers react to events GrabbableObject raises with a
        /// GrabbableObjectSnapper or GrabbableObjectTrigger sender, and they ignore that sender.
        /// </summary>
        public void Forward_OnSnap(GrabbableObjectSnapper sender)
        {
            if (ParamHash_OnSnap == 0) { return; }
            _animator.SetTrigger(ParamHash_OnSnap);
        }

        public void Forward_OnTriggerEnter(GrabbableObjectTrigger sender)
        {
            if (ParamHash_OnTriggerEnter == 0) { return; }
            _animator.SetTrigger(ParamHash_OnTriggerEnter);
        }

        public void Forward_OnTriggerExit(GrabbableObjectTrigger sender)
        {
            if (ParamHash_OnTriggerExit == 0) { return; }
            _animator.SetTrigger(ParamHash_OnTriggerExit);
        }

        public void Forward_OnTriggerLand(GrabbableObjectTrigger sender)
        {
            if (ParamHash_OnTriggerLand == 0) { return; }
            _animator.SetTrigger(ParamHash_OnTriggerLand);
        }

        public void Forward_OnTriggerRise(GrabbableObjectTrigger sender)
        {
            if (ParamHash_OnTriggerRise == 0) { return; }
            _animator.SetTrigger(ParamHash_OnTriggerRise);
        }
    }
}
