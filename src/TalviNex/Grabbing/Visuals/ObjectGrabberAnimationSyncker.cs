/*
 * Copies two Animator float parameters into an ObjectGrabber's LookingDirection each frame, the
 * reverse direction of GrabbableObjectAnimator. Parameter names are hashed in OnValidate. Both
 * components are resolved in the editor and again in OnEnable. LateUpdate runs after Unity has
 * evaluated animation for the frame, reads the floats and stores them as a normalized vector.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Grabbing.Visuals
{
    [RequireComponent(typeof(ObjectGrabber))]
    [RequireComponent(typeof(Animator))]
    public class ObjectGrabberAnimationSyncker : MonoBehaviour
    {
        private const string FOLDOUT_MAPPING_PARAMETERS = "파라미터 설정";

        [Foldout(FOLDOUT_MAPPING_PARAMETERS)]
        [Label("방향 X (float)")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Float)]
        public string Param_DirectionX;

        [Foldout(FOLDOUT_MAPPING_PARAMETERS)]
        [Label("방향 Y (float)")]
        [AnimatorParam("_animator", AnimatorControllerParameterType.Float)]
        public string Param_DirectionY;

        [SerializeField]
        [Label("파라미터를 방향으로 넣을 잡기자")]
        private ObjectGrabber _objectGrabber;

        [SerializeField]
        [Label("파라미터를 가져올 애니메이터")]
        private Animator _animator;

        /// <summary>
        /// Filled only by OnValidate in the editor, like the names they come from.
        /// </summary>
        [SerializeField, HideInInspector] private int ParamHash_DirectionX;
        [SerializeField, HideInInspector] private int ParamHash_DirectionY;

        public Animator Animator => _animator;

        private void OnValidate()
        {
            Param_DirectionX ??= string.Empty;
            Param_DirectionY ??= string.Empty;

            ParamHash_DirectionX = Animator.StringToHash(Param_DirectionX);
            ParamHash_DirectionY = Animator.StringToHash(Param_DirectionY);

            // Auto-fills from this GameObject only when nothing is assigned.
            if (!_animator)
            {
                _animator = GetComponent<Animator>();

                if (!_animator)
                {
                    Debug.LogError(
                        $"[ObjectGrabberAnimationSyncker] 사용 가능한 Animator 컴포넌트를 찾을 수 없습니다, 컴포넌트를 추가하거나 인스펙터에서 적용하려는 Animator 컴포넌트를 지정해주세요.");
                }
            }

            if (!_objectGrabber)
            {
                _objectGrabber = GetComponent<ObjectGrabber>();

                if (!_objectGrabber)
                {
                    Debug.LogError(
                        $"[ObjectGrabberAnimationSyncker] 사용 가능한 ObjectGrabber 컴포넌트를 찾을 수 없습니다, 컴포넌트를 추가하거나 인스펙터에서 적용하려는 Animator 컴포넌트를 지정해주세요.");
                }
            }
        }

        protected virtual void OnEnable()
        {
            if (!_objectGrabber && !TryGetComponent<ObjectGrabber>(out _objectGrabber))
            {
                Debug.LogError($"[ObjectGrabberAnimationSyncker] ObjectGrabber 컴포넌트를 찾을 수 없습니다.");
                // Disabling here keeps LateUpdate from running with a missing reference.
                enabled = false;
                return;
            }

            if (!_animator && !TryGetComponent<Animator>(out _animator))
            {
                Debug.LogError($"[ObjectGrabberAnimationSyncker] Animator 컴포넌트를 찾을 수 없습니다.");
                enabled = false;
                return;
            }
        }

        void LateUpdate()
        {
            var lookingDirection = _objectGrabber.LookingDirection;
            lookingDirection.x = _animator.GetFloat(ParamHash_DirectionX);
            lookingDirection.y = _animator.GetFloat(ParamHash_DirectionY);

            // 단위 벡터로 (방향만)
            lookingDirection.Normalize();

            _objectGrabber.LookingDirection = lookingDirection;
        }
    }
}
