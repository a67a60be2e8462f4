/*
 * Settings for the body that carries objects are kept in a serializable struct and a preset asset
 * wrapping one copy of it. The fields cover hand radius, fake depth, hand height, center and
 * safe-area offsets, and the parent path for carried objects. The preset starts from
 * DefaultSettings through its field initializer and exposes every field read-only. The layout
 * mirrors the grabbable-object data, and the grabber side adds HandHeight and
 * GrabbedObjectParentPath.
 */
using UnityEngine;
using NaughtyAttributes;

namespace TalviNex.Grabbing.Data
{
    /// <summary>
    /// 물건을 들 수 있는 몸체 정의 구조체
    /// </summary>
    [System.Serializable]
    public struct ObjectGrabberData
    {
        /// <summary>
        /// Unlike the grabbable defaults, the safe area here is centered on the pivot, at (0, 0),
        /// and is 0.8 wide. CenterOffset is not set and stays zero.
        /// </summary>
        public static ObjectGrabberData DefaultSettings => new()
        {
            BodyRadius = 0.5F,
            FakeDepthWidth = 0.45F,
            HandHeight = 0.6F,
            SafeAreaCenter = Vector2.zero,
            SafeAreaSize = new Vector2(0.8F, 0.45F),
            GrabbedObjectParentPath = string.Empty
        };


        [Label("손 반지름 너비"), AllowNesting]
        [Tooltip("손이 있을 위치의 반지름 너비를 나타냅니다.")]
        public float BodyRadius;

        [Label("가짜 깊이 크기"), AllowNesting]
        [Tooltip("탑 다운 뷰 게임에서 입체적인 효과를 주기 위한 보정 값입니다.")]
        public float FakeDepthWidth;

        /// <summary>
        /// Used together with the object's RadiusOffsetY, which its tooltip describes as a Y offset
        /// measured from the hand.
        /// </summary>
        [Label("손 높이"), AllowNesting]
        [Tooltip("대상이 오브젝트를 잡았을 때 손의 높이입니다.")]
        public float HandHeight;

        [Label("중심점 오프셋"), AllowNesting]
        [Tooltip("대상의 중심점이 다른 경우를 위해 보정할 수 있는 값입니다.")]
        public Vector2 CenterOffset;


        [Label("내려놓기 안전 영역 중심점"), AllowNesting]
        [Tooltip("자신의 콜라이더가 다른 물체나 요소에 확정적으로 부딪치지 않는 범위의 중심점입니다.")]
        [Header("* 안전 영역 중심점이 들고 내릴 때 실제로 계산되는 중심점입니다.")]
        public Vector2 SafeAreaCenter;

        [Label("내려놓기 안전 영역 크기"), AllowNesting]
        [Tooltip("자신의 콜라이더가 다른 물체나 요소에 확정적으로 부딪치지 않는 범위의 크기입니다.")]
        public Vector2 SafeAreaSize;

        /// <summary>
        /// The default is an empty path, which the tooltip describes as leaving the grabbed object
        /// where it already is.
        /// </summary>
        [Label("들려진 물체의 부모 경로"), AllowNesting]
        [Tooltip("들은 물체가 있을 부모의 경로를 설정합니다." +
                 "\n없을 경우 들려진 물체가 있는 위치에 그대로 남습니다.")]
        public string GrabbedObjectParentPath;
    }

    [CreateAssetMenu(
        menuName = GrabbingSettings.ASSET_MENU_PATH + "물체 잡기자 몸체 프리셋",
        fileName = "새 물체 잡기자 몸체 프리셋"
    )]
    public class ObjectGrabberDataPreset : ScriptableObject
    {
        public float BodyRadius => _data.BodyRadius;
        public float FakeDepthWidth => _data.FakeDepthWidth;
        public float HandHeight => _data.HandHeight;
        public Vector2 CenterOffset => _data.CenterOffset;
        public Vector2 SafeAreaCenter => _data.SafeAreaCenter;
        public Vector2 SafeAreaSize => _data.SafeAreaSize;
        public string GrabbedObjectParentPath => _data.GrabbedObjectParentPath;


        /// <summary>
        /// The properties above only read this field, so a preset's values change through the
        /// inspector or asset data, not through code.
        /// </summary>
        [SerializeField, Label("몸체 정보")]
        private ObjectGrabberData _data = ObjectGrabberData.DefaultSettings;
    }
}
