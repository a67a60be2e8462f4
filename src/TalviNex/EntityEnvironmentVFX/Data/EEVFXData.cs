/*
 * Holds the per-effect settings for one buffer effect: whether its buffer exists, the buffer's
 * format, the carry-over of the previous frame and its fade, the shader material and layer, a
 * prefab and a terrain name. Instances are serialized inside EEVFXSettings, which fills the two
 * read-only shader fields in its OnValidate. StringToHash turns an effect name into a small float
 * for telling buffers apart in a shader.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.Data
{
    /// <summary>
    /// EEVFX에서 사용하는 효과별 에셋 정보 클래스
    /// </summary>
    [Serializable]
    public class EEVFXData
    {
        /// <summary>
        /// 효과 이름
        /// </summary>
        public string Name;

        /// <summary>
        /// Per its label, this flag is not meant to be changed while a play test is running.
        /// </summary>
        [AllowNesting]
        [Label("버퍼 활성화 (플레이 테스트 중 변경 불가)")]
        public bool Enabled = true;

        [AllowNesting]
        [Label("버퍼 포맷")]
        [Tooltip("버퍼가 가질 수 있는 데이터 유형을 지정합니다.")]
        public RenderTextureFormat BufferFormat = RenderTextureFormat.DefaultHDR;

        [AllowNesting]
        [Label("이전 버퍼 프레임 남기기")]
        [Tooltip("이전 프레임에서 그려진 버퍼를 남깁니다.")]
        public bool EnablePreviousBufferFrame = false;

        [AllowNesting]
        [Label("이전 버퍼를 절대 위치에 렌더")]
        [ShowIf(nameof(EnablePreviousBufferFrame))]
        [Tooltip("세계 공간에 고정되어야 하는 정보를 위해 위치를 조정하여 이전 버퍼를 가져옵니다.")]
        public bool UseAbsolutePreviousBufferPosition = false;

        /// <summary>
        /// Each component is the fade amount per second for one channel (X→R, Y→G, Z→B, W→A). The
        /// default 0.5 per channel is shown only when the previous frame is kept.
        /// </summary>
        [AllowNesting]
        [Label("이전 버퍼가 지워지는 속도 (초속)")]
        [ShowIf(nameof(EnablePreviousBufferFrame))]
        [Tooltip("이전 프레임에서 그려진 버퍼가 지워지는 속도(x/초)를 지정합니다.\nX, Y, Z, W는 각각 R, G, B, A로 처리됩니다.")]
        public Vector4 SubtractBufferColorAmount = Vector4.one * 0.5f;

        /// <summary>
        /// Unity SDK의 StringHash와 달리 값의 범위를 0~1사이로 지정한 정밀도 3에 해당하도록
        /// 반올림한 버전의 함수입니다.
        /// </summary>
        public static float StringToHash(string name)
        {
            // Takes the Animator int hash modulo 1000, divides by 1000 and rounds to 3 decimals. A
            // hash of 123456789 gives 789 and then 0.789. C# % keeps the sign, so a negative hash
            // such as -1234 gives -0.234.
            return (float) Math.Round((Animator.StringToHash(name) % 1000) / 1000f, 3);
        }

        #region SHADER_SETTINGS
        [Header("셰이더 설정")]
        [AllowNesting]
        [Label("버퍼 큐 레이어")]
        [Layer]
        [Tooltip("대상이 그려질 버퍼 큐 레이어를 지정합니다.")]
        public int BufferQueueLayer;

        [AllowNesting]
        [Label("버퍼 셰이더 매터리얼")]
        [Tooltip("EEVFXBufferWriterMaterialSwapper컴포넌트를 부착할 때, 해당하는 효과의 매터리얼을 사용하도록 지정합니다.")]
        public Material BufferWriterMaterial;

        /// <summary>
        /// EEVFXSettings.OnValidate writes this as StringToHash(Name). It is read-only in the
        /// inspector.
        /// </summary>
        [Header("셰이더 설정 (자동)")]
        [AllowNesting]
        [Label("효과명 해시값 (셰이더 내 구분용)")]
        [ReadOnly]
        [Tooltip("이 해시값은 현재 버퍼가 무엇인지 셰이더에서 알 수 있습니다.")]
        public float NameShaderHash;

        /// <summary>
        /// EEVFXSettings.OnValidate sets this to "_EEVFX_" + Name + "Buffer", or to "N/A" when Name
        /// is null or empty.
        /// </summary>
        [AllowNesting]
        [Label("버퍼 텍스쳐의 셰이더 전역 파라미터 이름")]
        [ReadOnly]
        [Tooltip("이 이름은 셰이더 파라미터에서 활용할 수 있습니다.")]
        public string ShaderParamName_BufferTexture;
        #endregion SHADER_SETTINGS

        #region PREFAB_SETTINGS
        [Header("프리펩 설정")]
        [AllowNesting]
        [Label("엔티티 효과 프리펩")]
        [Tooltip("환경에 진입했을 때 사용하려는 효과 프리펩입니다.")]
        public GameObject EntityVFXPrefab;
        #endregion PREFAB_SETTINGS

        #region ETC_METADATA
        [Header("기타 메타데이터 설정")]
        [AllowNesting]
        [Label("Terrain 대상")]
        [Tooltip("이 정보는 TalviNex/Terrains의 정보를 참조합니다.")]
        public string TargetTerrain;
        #endregion ETC_METADATA
    }
}
