/*
 * Stores editor settings for showing a tall vertical platform: the platform texture, an image
 * period defaulting to 4, and a fixed ratio of 16 texture pixels per world unit.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Layered2DSystem
{
    public class Layered2DVerticalPlatformBaker : MonoBehaviour
    {
        [SerializeField]
        [InfoBox("세로로 긴 플랫폼을 Layered2D 환경에서 정상적으로 표현하기 위한 컴포넌트입니다.\n에디터에서 '텍스쳐'에 원하는 플랫폼 텍스쳐를 넣은 뒤 굽기 버튼을 눌러서 설정합니다.\n정상적으로 동작하기 위해서는 '이미지 간격'을 엘리가 밑으로 지나갈 수 있는 최대 z값의 절반 이상으로 설정해야 합니다.")]
        [Label("텍스쳐")]
        private Texture2D _verticalPlatformTexture;

        [SerializeField]
        [Label("이미지 간격")]
        private float _period = 4f;

        /// <summary>
        /// 텍스쳐의 픽셀 단위 당 비율을 나타냅니다.
        /// </summary>
        private const float PIXELS_PER_UNIT = 16f;
    }
}
