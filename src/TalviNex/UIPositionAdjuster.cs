/*
 * Keeps a UI element inside the main camera's visible area by clamping its world position every
 * LateUpdate. Awake records the element's position in its parent's local space. Each adjustment
 * starts from that remembered point, moved along with the parent, and pulls it back only by the
 * amount it sticks out past the camera rectangle, shrunk by the pivot-relative size and _offset.
 * Adjustment runs only while the player-follow virtual camera is the active Cinemachine camera and
 * no blend is in progress. Camera references come from CameraManager in Start.
 */
using Cinemachine;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// 이동시킨 UI를 화면에 벗어나지 않도록 하는 클래스입니다.
    /// </summary>
    public class UIPositionAdjuster : MonoBehaviour
    {
        private Camera _mainCamera;
        private CinemachineVirtualCamera _playerFollowCamera;
        private CinemachineBrain _cinemachineBrain;
        private RectTransform _rectTransform;
        private Vector3 _positionAtParent;
        
        
        [SerializeField, Label("오프셋")]
        Vector2 _offset;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            // Storing the parent-local point keeps the clamp from accumulating, since each frame
            // recomputes from the unclamped follow position.
            _positionAtParent = transform.parent.InverseTransformPoint(transform.position);
        }

        private void Start()
        {
            _mainCamera = CameraManager.Instance.MainCamera;
            _playerFollowCamera = CameraManager.Instance.PlayerFollowCamera;
            _cinemachineBrain = CameraManager.Instance.CinemachineBrain;
        }

        private void LateUpdate()
        {
            if (!_playerFollowCamera.Equals(_cinemachineBrain.ActiveVirtualCamera)
                || _cinemachineBrain.IsBlending)
            {
                return;
            }
            
            AdjustPosition();
        }

        private void AdjustPosition()
        {
            var cameraRect = _mainCamera.GetSize();
            
            GetSizeRelativeToPivot(out var sizeFromBottomLeftToPivot, out var sizeFromTopRightToPivot);

            // Scaled by lossyScale so the offset uses the same world units as the measured size.
            var offset = _offset * _rectTransform.lossyScale;
            var minPosition = cameraRect.position + sizeFromBottomLeftToPivot + offset;
            var maxPosition = cameraRect.position + cameraRect.size - sizeFromTopRightToPivot - offset;
            transform.position = CalculateAdjustPosition(minPosition, maxPosition);
        }

        private void GetSizeRelativeToPivot(out Vector2 sizeFromBottomLeftToPivot, out Vector2 sizeFromTopRightToPivot)
        {
            var size = _rectTransform.lossyScale * _rectTransform.rect.size;
            var pivot = _rectTransform.pivot;
            // A 100x50 rect with pivot (0.5, 0) extends 50 to the left, 50 to the right, 0 below
            // and 50 above its pivot.
            sizeFromBottomLeftToPivot = size * pivot;
            sizeFromTopRightToPivot = size * (Vector2.one - pivot);
        }

        /// <summary>
        /// 보정된 위치를 계산합니다.
        /// </summary>
        /// <param name="bottomLeft"> 왼쪽 하단 경계 </param>
        /// <param name="topRight"> 오른쪽 상단 경계</param>
        /// <returns> 보정된 이동 위치 </returns>
        private Vector3 CalculateAdjustPosition(Vector2 bottomLeft, Vector2 topRight)
        {
            Vector3 position = transform.parent.TransformPoint(_positionAtParent);
            float x = CalculateDifference(bottomLeft.x, topRight.x, position.x);
            float y = CalculateDifference(bottomLeft.y, topRight.y, position.y);
            Vector3 delta = new Vector3(x, y);
            return position - delta;
        }

        /// <summary>
        /// original에서 max 또는 min 까지의 차이를 계산합니다.
        /// </summary>
        /// <param name="min"> 최솟값 </param>
        /// <param name="max"> 최댓값 </param>
        /// <param name="original"> 원본 </param>
        /// <returns> 원본에서 범위를 벗어난 수치 </returns>
        private float CalculateDifference(float min, float max, float original)
        {
            // Returns the signed overshoot, which the caller subtracts. With min 0 and max 10, an
            // original of -3 gives -3 and lands at 0, and an original of 12 gives 2 and lands at
            // 10. If min exceeds max, the min bound wins.
            if (min >= original)
            {
                return original - min;
            }

            if (max <= original)
            {
                return original - max;
            }

            return 0f;
        }
    }
}
