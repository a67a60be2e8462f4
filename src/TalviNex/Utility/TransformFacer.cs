/*
 * Each frame reads the animator's "Look X" and "Look Y" floats as a 2D facing direction. Every
 * target transform is moved out along that direction from an offset and rotated so its up axis
 * points the same way. Nothing runs while no animator is set; a value assigned later through
 * TargetAnimator is used from the next Update.
 */
using UnityEngine;

namespace TalviNex.Utility
{
    public class TransformFacer : MonoBehaviour
    {
        public Animator TargetAnimator
        {
            get => _animator;
            set => _animator = value;
        }

        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private Transform[] _targetTransforms;
        [SerializeField, Tooltip("Transform들이 설정될 때 기본 위치")]
        private Vector2 _offset = new Vector2(0f, 0.25f);
        [SerializeField, Tooltip("얼마나 멀리 있을 것인가(보통 스프라이트 가로 길이 * 0.5)")]
        private float _length;

        private int _lookX;
        private int _lookY;

        #region Method

        private void Awake()
        {
            if (_animator == null)
            {
                // Only logs; the FaceTransforms call below is skipped until an animator is set.
                Debug.LogError("Animator가 없음");
            }

            // The hashes must be set before the FaceTransforms call below reads the parameters
            // with them.
            _lookX = Animator.StringToHash("Look X");
            _lookY = Animator.StringToHash("Look Y");

            if (_animator != null)
                FaceTransforms();
        }

        private void Update()
        {
            if (_animator == null)
                return;

            FaceTransforms();
        }

        private void FaceTransforms()
        {
            var direction = new Vector2(_animator.GetFloat(_lookX), _animator.GetFloat(_lookY));
            // A zero direction falls back to facing left. The vector is not normalized, so its
            // length also scales how far the targets sit from the offset.
            direction = (direction == Vector2.zero) ? Vector2.left : direction;

            foreach (var target in _targetTransforms)
            {
                // Example: direction (1,0), offset (0,0.25) and length 1 give a localPosition of
                // (0.5, 0.25).
                target.localPosition = _offset + (direction * (_length * .5f));
                // With forward fixed to +Z, LookRotation points the transform's up axis along
                // direction, which amounts to a rotation about Z only.
                target.rotation = Quaternion.LookRotation(Vector3.forward, direction);
            }
        }

        #endregion
    }
}
