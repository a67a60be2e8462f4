/*
 * Grab metrics for a single carried object are stored in a serializable struct with built-in
 * defaults. A ScriptableObject preset wraps one copy of that struct so it can be saved as an asset
 * and read through get-only properties. The preset's field is initialized from DefaultSettings, so
 * a newly created asset already holds those values instead of zeros.
 */
using NaughtyAttributes;
using UnityEngine;


namespace TalviNex.Grabbing.Data
{
    /// <summary>
    /// 들어질 수 있는 물건의 데이터
    /// </summary>
    [System.Serializable]
    public struct GrabbableObjectData
    {
        /// <summary>
        /// Builds a new struct on each access, so callers can change their copy without touching
        /// anyone else's; RadiusOffsetY and CenterOffset are not set here and stay zero.
        /// </summary>
        public static GrabbableObjectData DefaultSettings => new()
        {
            BodyRadius = 0.5F,
            FakeDepthWidth = 0.45F,
            SafeAreaCenter = Vector2.down * 0.25F,
            SafeAreaSize = new Vector2(1F, 0.45F)
        };


        [Label("물체 반지름 너비"), AllowNesting]
        [Tooltip("물체가 얼마나 두꺼운 지 나타냅니다.")]
        public float BodyRadius;

        [Label("가짜 깊이 크기"), AllowNesting]
        [Tooltip("탑 다운 뷰 게임에서 입체적인 효과를 주기 위한 보정 값입니다.")]
        public float FakeDepthWidth;

        [Label("물체가 잡힐 높이 위치"), AllowNesting]
        [Tooltip("물체가 잡혔을 때, 잡힌 대상의 손으로부터 배치되는 Y 오프셋 값입니다.")]
        public float RadiusOffsetY;

        [Label("중심점 오프셋"), AllowNesting]
        [Tooltip("대상의 중심점이 다른 경우를 위해 보정할 수 있는 값입니다.")]
        public Vector2 CenterOffset;


        /// <summary>
        /// The default is (0, -0.25), half a unit below the pivot, with a 1 x 0.45 area around it.
        /// </summary>
        [Label("내려놓기 안전 영역 중심점"), AllowNesting]
        [Tooltip("자신의 콜라이더가 다른 물체나 요소에 확정적으로 부딪치지 않는 범위의 중심점입니다.")]
        [Header("* 안전 영역 중심점이 들고 내릴 때 실제로 계산되는 중심점입니다.")]
        public Vector2 SafeAreaCenter;

        [Label("내려놓기 안전 영역 크기"), AllowNesting]
        [Tooltip("자신의 콜라이더가 다른 물체나 요소에 확정적으로 부딪치지 않는 범위의 크기입니다.")]
        public Vector2 SafeAreaSize;
    }


    [CreateAssetMenu(
        menuName = GrabbingSettings.ASSET_MENU_PATH + "잡기 가능한 물체 프리셋",
        fileName = "새 잡기 가능한 물체 프리셋"
    )]
    public class GrabbableObjectDataPreset : ScriptableObject
    {
        /// <summary>
        /// These properties have no setters, so the preset's values are edited only through the
        /// serialized _data field in the inspector.
        /// </summary>
        public float BodyRadius => _data.BodyRadius;
        public float FakeDepthWidth => _data.FakeDepthWidth;
        public float RadiusOffsetY => _data.RadiusOffsetY;
        public Vector2 CenterOffset => _data.CenterOffset;
        public Vector2 SafeAreaCenter => _data.SafeAreaCenter;
        public Vector2 SafeAreaSize => _data.SafeAreaSize;


        [SerializeField, Label("물체 정보")]
        private GrabbableObjectData _data = GrabbableObjectData.DefaultSettings;
    }
}
