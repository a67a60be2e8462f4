/*
 * Places the fishing UI around the fisher according to the bob's direction and keeps it inside the
 * camera view. The direction is reduced to one of eight PositionTag values, and the matching
 * serialized entry supplies the UI offset, the bait slot offset and the background sprite. The
 * result is then pushed back inside the main camera's rect by a border. Attraction spots get their
 * own background sprite and an active spot effect.
 */
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

namespace TalviNex
{
    public class FishingUIPositionSetter : MonoBehaviour
    {
        [SerializeField] private PositionTag _previewPositionTag;

        [SerializeField] private Image _backGroundImage;
        [SerializeField] private Animator _spotEffectAnimator;
        [SerializeField] private ItemSlotUIView _baitItemSlotView;

        /// <summary>
        /// Editor callback names each entry after its tag so the inspector list is readable.
        /// </summary>
        [SerializeField, OnValueChanged("SetPositionDataElementName")]
        private FishingUIPositionData[] _fishingUIPositionData;

        /// <summary>
        /// Minimum distance, in the camera rect's units, kept between the UI position and each rect
        /// edge.
        /// </summary>
        [SerializeField] private float _border;

        enum PositionTag
        {
            Right,
            RightUp,
            RightDown,
            Left,
            LeftUp,
            LeftDown,
            Up,
            Down
        }

        [System.Serializable]
        class FishingUIPositionData
        {
            /// <summary>
            /// Filled from UIPositionTag by SetPositionDataElementName; read-only in the inspector.
            /// </summary>
            [ReadOnly] [AllowNesting] public string Name;

            public PositionTag UIPositionTag;
            /// <summary>
            /// Position is an offset from the parent's position; ItemSlotPosition is an offset from
            /// the resulting UI position.
            /// </summary>
            public Vector3 Position;
            public Vector3 ItemSlotPosition;
            public Sprite SpriteImage;
            public Sprite SpotSpriteImage;
        }

        private Camera _mainCamera
        {
            get
            {
                // Null when no CameraManager exists, in which case the UI is not clamped.
                if (!CameraManager.Instance)
                {
                    return null;
                }

                return CameraManager.Instance.MainCamera;
            }
        }

        private void SetPositionDataElementName()
        {
            foreach (var data in _fishingUIPositionData)
            {
                data.Name = data.UIPositionTag.ToString();
            }
        }

        /// <summary>
        /// Inspector button that previews _previewPositionTag with attraction-spot styling, which
        /// also turns on the spot effect.
        /// </summary>
        [Button]
        private void ShowPreviewPosition()
        {
            SetFishingUIPositionByPositionTag(_previewPositionTag, isAttractionSpot: true);
        }

        /// <summary>
        /// fisher의 낚시 대상 유무에 따라 낚시UI의 위치를 조정하고 대상의 종류에 맞게 UI이미지의 모양을 설정합니다.
        /// 낚시밥의 방향에 따라 UI의 위치를 조정하고
        /// 카메라가 있다면 UI의 위치가 카메라 화면에서 벗어나지 않게 조정합니다.
        /// </summary>
        public void SetFishingUIPosition(Fisher fisher)
        {
            // The fisher's parent transform is the one classified by its local position.
            var fisherTransform = fisher.transform.parent;
            var isAttractionSpot = fisher.CurrentFishingZone is FishingAttractionSpot;
            var positionTag = GetFishingBobPositionTag(fisherTransform);
            SetFishingUIPositionByPositionTag(positionTag, isAttractionSpot);
        }

        private PositionTag GetFishingBobPositionTag(Transform fishingBobTransform)
        {
            // Axes whose normalized size is under 0.5 count as zero. Example: localPosition (3, 1,
            // 0) normalizes to about (0.95, 0.32), y drops to 0, giving Right; (1, 1, 0) gives
            // about (0.71, 0.71), RightUp. z is part of the normalization, so a large z can zero
            // both axes.
            var normalizedFishingBobPosition = fishingBobTransform.localPosition.normalized;
            var x = normalizedFishingBobPosition.x;

            if (Mathf.Abs(x) < 0.5)
            {
                x = 0;
            }

            var y = normalizedFishingBobPosition.y;

            if (Mathf.Abs(y) < 0.5)
            {
                y = 0;
            }

            if (x > 0)
            {
                if (y == 0)
                {
                    return PositionTag.Right;
                }
                else if (y > 0)
                {
                    return PositionTag.RightUp;
                }
                else if (x > 0 && y < 0)
                {
                    return PositionTag.RightDown;
                }
            }
            else if (x == 0)
            {
                // Straight above gives Up; straight below, and a position where both axes are
                // zero, give Down.
                if (x == 0 && y > 0)
                {
                    return PositionTag.Up;
                }
                else if (x == 0)
                {
                    return PositionTag.Down;
                }
            }
            else if (x < 0)
            {
                if (y > 0)
                {
                    return PositionTag.LeftUp;
                }

                if (y == 0)
                {
                    return PositionTag.Left;
                }

                if (y < 0)
                {
                    return PositionTag.LeftDown;
                }
            }

            // Default result when none of the cases above returns.
            return PositionTag.Down;
        }

        private void SetFishingUIPositionByPositionTag(PositionTag positionTag, bool isAttractionSpot)
        {
            // If no entry has this tag, or its SpriteImage is unset, the UI is left where it was.
            if (_fishingUIPositionData.TryFind(x => x.UIPositionTag == positionTag, out var data)
                && data.SpriteImage != null)
            {
                transform.position = data.Position + transform.parent.position;
                _baitItemSlotView.transform.position = transform.position + data.ItemSlotPosition;

                if (_mainCamera)
                {
                    // The clamp sets only this transform's position, after the bait slot has
                    // already been placed.
                    AdjustUIPosition(_mainCamera.GetSize(), _border);
                }

                _backGroundImage.sprite = isAttractionSpot ? data.SpotSpriteImage : data.SpriteImage;

                // The spot effect is only switched on here, never off.
                if (isAttractionSpot)
                {
                    _spotEffectAnimator.gameObject.SetActive(true);
                }
            }
        }

        public void AdjustUIPosition(Rect cameraSize, float offset)
        {
            // Each axis moves toward the center by the amount that the distance from center plus
            // offset exceeds half the rect. Example: center x 0, width 20, UI x 9.5, offset 1:
            // 10.5 > 10, so x moves 0.5 inward, to 9.
            var cameraHalfWidth = cameraSize.width / 2;
            var cameraHalfHeight = cameraSize.height / 2;
            var cameraSizeCenter = cameraSize.center;
            var UIPosition = transform.position;

            if (Mathf.Abs(cameraSizeCenter.x - UIPosition.x) + offset > cameraHalfWidth)
            {
                var value = Mathf.Abs(cameraSizeCenter.x - UIPosition.x) + offset - cameraHalfWidth;

                // A positive difference means the UI is left of center, so it moves right;
                // otherwise it moves left.
                if (cameraSizeCenter.x - UIPosition.x > 0)
                {
                    transform.position = UIPosition + new Vector3(value, 0);
                }
                else
                {
                    transform.position = UIPosition - new Vector3(value, 0);
                }
            }

            // Re-read so the y check starts from the position after the x shift.
            UIPosition = transform.position;

            if (Mathf.Abs(cameraSizeCenter.y - UIPosition.y) + offset > cameraHalfHeight)
            {
                var value = Mathf.Abs(cameraSizeCenter.y - UIPosition.y) + offset - cameraHalfHeight;

                // A positive difference means the UI is below center, so it moves up; otherwise it
                // moves down.
                if (cameraSizeCenter.y - UIPosition.y > 0)
                {
                    transform.position = UIPosition + new Vector3(0, value);
                }
                else
                {
                    transform.position = UIPosition - new Vector3(0, value);
                }
            }
        }
    }
}
