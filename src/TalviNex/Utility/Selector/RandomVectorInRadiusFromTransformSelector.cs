/*
 * Returns a random point within Radius of a Transform. It offsets the position by a random point
 * in a sphere, optionally sets z to zero, and then snaps x and y through a pixel grid snapper. The
 * Transform falls back to this component's own when none is set.
 */
using TalviNex.PixelGrid;
using UnityEngine;

namespace TalviNex.Utility.Selector
{
    public class RandomVectorInRadiusFromTransformSelector : TransformPositionToVectorSelector
    {
        private static Camera _mainCamera = null;
        private bool _isUsingPixelPerfect = true;
        /// <summary>
        /// Shared by all instances, so its settings are reassigned before each snap.
        /// </summary>
        private static readonly PixelGridSnapper _pixelGridSnapper = new();

        [Tooltip("랜덤으로 좌표를 가져올 원의 반지름을 정의합니다. 좌표는 (-반지름 ~ +반지름) 내에서 랜덤하게 선택됩니다.")]
        [SerializeField] private float _radius;

        public float Radius => _radius;

        public override Vector3 Select()
        {
            Vector3 selectedPosition = _transform.position;

            // insideUnitSphere scaled by _radius gives an offset of at most Radius in length; with
            // Radius 2, the point moves at most 2 units.
            selectedPosition += Random.insideUnitSphere * _radius;

            if (_isUsingVector2D)
            {
                // Sets z to 0 outright rather than keeping the Transform's z.
                selectedPosition.z = 0;
            }

            if (_isUsingPixelPerfect)
            {
                _pixelGridSnapper.PixelsPerUnit = 16;
                _pixelGridSnapper.GridSize = 1;

                selectedPosition.x = _pixelGridSnapper.SnapToGrid(selectedPosition.x);
                selectedPosition.y = _pixelGridSnapper.SnapToGrid(selectedPosition.y);
            }

            return selectedPosition;
        }

        /// <summary>
        /// This class has its own Awake and OnValidate that fill _transform, so Select has a
        /// Transform even when none was assigned.
        /// </summary>
        private void Awake()
        {
            SetTransformOnNull();
            if (_mainCamera == null)
            {
                _mainCamera = Camera.main;
            }
        }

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
