/*
 * Returns a Transform's current position as a Vector3, using the component's own Transform
 * whenever none is assigned.
 */
using UnityEngine;

namespace TalviNex.Utility.Selector
{
    public class TransformPositionToVectorSelector : VectorSelector
    {
        [Tooltip("Position을 가져올 Transform을 입력합니다. 없으면 자동으로 컴포넌트가 부착된 Transform을 입력합니다.")]
        [SerializeField] protected Transform _transform;

        private void Awake()
        {
            SetTransformOnNull();
        }

        public override Vector3 Select()
        {
            if (_isUsingVector2D)
            {
                // Casting to Vector2 drops z, so a position of (3,4,5) comes back as (3,4,0).
                return (Vector2)_transform.position;
            }
            else
            {
                return _transform.position;
            }
        }

        /// <summary>
        /// Runs in the editor too, so the field is filled before play starts.
        /// </summary>
        private void OnValidate()
        {
            SetTransformOnNull();
        }

        private void SetTransformOnNull()
        {
            if (_transform == null)
            {
                _transform = this.transform;
            }
        }

    }

}
