/*
 * Loads one project-wide settings asset from Resources, or makes an empty one with a warning if
 * none is found. It exposes pixel-per-unit, reference resolution and a clamped accuracy multiplier
 * as static properties, and keeps a name-to-EEVFXData lookup built from the registered effects.
 * Initialize runs at subsystem registration and on first access to Instance. TryGetVFXDataByName
 * reads only that lookup, which is rebuilt only in Initialize. OnValidate checks the resolution
 * settings and fills each effect's shader hash and buffer parameter name.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.Data
{
    public class EEVFXSettings : ScriptableObject
    {
        public const string MODULE_TYPE_NAME = "Core";

        public const string ASSET_PATH = "TalviNex/Core/EEVFXSettings";
        /// <summary>
        /// Set only by Initialize. Instance calls Initialize again whenever this is null.
        /// </summary>
        private static EEVFXSettings _instance;

        [SerializeField]
        [Label("세계 공간 단위 당 픽셀")]
        [Tooltip("셰이더가 버텍스 공간을 이용할 때 픽셀 퍼펙트를 성사시키기 위한 단위 당 픽셀입니다.")]
        private float _pixelPerUnit = 16.0f;

        [SerializeField]
        [Label("픽셀 레퍼런스 해상도")]
        [Tooltip("버퍼 텍스쳐 생성 및 셰이더 내 버퍼 샘플링 정밀도에 영향을 주는 설정입니다.")]
        private Vector2Int _referenceResolution = new(480, 270);

        [SerializeField]
        [Label("버퍼 최대 정밀도 배율")]
        [Tooltip("버퍼 텍스쳐의 해상도 정밀도에 대한 배율입니다.")]
        [MinValue(BUFFER_ACCURACY_MIN)]
        [MaxValue(BUFFER_ACCURACY_MAX)]
        private int _bufferAccuracyMultiplier = 16;

        [SerializeField]
        [Label("VFX 정보 설정")]
        [Tooltip("VFX에 사용 할 정보들입니다.\n여기에서 효과를 관리할 수 있습니다.")]
        private EEVFXData[] _registeredVFX;

        // 효과 이름:VFXData 형태의 Dict
        private static Dictionary<string, EEVFXData> _nameToVFXLookupTable = new();

        public static EEVFXSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    Initialize();
                }
                return _instance;
            }
        }

        #region STATIC_CONFIG
        public static float PixelPerUnit => Instance._pixelPerUnit;
        public static Vector2Int ReferenceResolution => Instance._referenceResolution;
        /// <summary>
        /// The serialized value is clamped to 1..16 on read, so the setting read here stays in
        /// range even if the stored value is outside it.
        /// </summary>
        public static int BufferAccuracyMultiplier => Mathf.Clamp(Instance._bufferAccuracyMultiplier, BUFFER_ACCURACY_MIN, BUFFER_ACCURACY_MAX);
        #endregion STATIC_CONFIG

        public static EEVFXData[] RegisteredVFX => Instance._registeredVFX;

        /// <summary>
        /// SubsystemRegistration runs before the first scene loads, so the asset and the lookup are
        /// ready before any scene code asks for them.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _instance = Resources.Load<EEVFXSettings>(ASSET_PATH);
            if (!_instance)
            {
                Debug.LogWarning("[EEVFXSettings] 프로젝트 설정에서 EntityEnvironmentVFX 모듈을 설정해주세요.");
                _instance = CreateInstance<EEVFXSettings>();
            }

            // Must run after _instance is assigned, because RegisteredVFX reads through Instance.
            RefreshRegisteredVFX();
        }

        private static void RefreshRegisteredVFX()
        {
            // Cleared first because the dictionary is static and outlives the instance it was
            // built from.
            _nameToVFXLookupTable.Clear();
            foreach (EEVFXData registeredVFX in RegisteredVFX)
            {
                // When two entries share a name, the first one in the array is kept and later ones
                // are ignored.
                if (!_nameToVFXLookupTable.ContainsKey(registeredVFX.Name))
                {
                    _nameToVFXLookupTable[registeredVFX.Name] = registeredVFX;
                }
            }
        }

        public static bool IsBuildMode = false;
        public const string BUFFER_ACCURACY_WARNING = "경고 : 버퍼가 가질 수 있는 최대 해상도가 너무 큽니다.\n가로 세로 크기가 4096 이하로 처리될 수 있도록 버퍼 최대 정밀도 배율을 조절하세요.\n버퍼 텍스쳐가 너무 크면 일부 하드웨어에서 EEVFX를 사용 할 수 없습니다.";
        
        public const int BUFFER_ACCURACY_MIN = 1;
        public const int BUFFER_ACCURACY_MAX = 16;
        public const int TEXTURE_MAXIMUM_DIMENSION = 4096;

        #region PRIVATE
        private void OnValidate()
        {
            void ValidateReferenceResolution()
            {
                if (_referenceResolution.x < 1 || _referenceResolution.y < 1)
                {
                    // Throwing here aborts the rest of OnValidate, so the effect hashes and
                    // parameter names below are not refreshed until the resolution is valid.
                    throw new System.ArgumentException($"[EEVFXSettings] 레퍼런스 해상도는 1보다 낮을 수 없습니다.");
                }

                // With the defaults 480x270 and multiplier 16 the maximum is 7680x4320, which is
                // above 4096 and logs the warning. Multiplier 8 gives 3840x2160, which passes.
                Vector2Int maximum = _referenceResolution * _bufferAccuracyMultiplier;
                if (maximum.x > TEXTURE_MAXIMUM_DIMENSION || maximum.y > TEXTURE_MAXIMUM_DIMENSION)
                {
                    string errMessage = $"[{nameof(EEVFXSettings)}] 지정한 '버퍼 최대 정밀도 배율'로 계산된 최대 해상도가 큽니다. ({maximum} > {TEXTURE_MAXIMUM_DIMENSION})";
                    Debug.LogWarning(errMessage + " (클릭해서 자세히 보기)\n" + BUFFER_ACCURACY_WARNING , this);
                }
            }
            ValidateReferenceResolution();

            foreach (var vfxData in _registeredVFX)
            {
                // Computed for every entry, including ones with an empty name.
                vfxData.NameShaderHash = EEVFXData.StringToHash(vfxData.Name);

                if (!string.IsNullOrEmpty(vfxData.Name))
                {
                    // For example, the name "Grass" becomes "_EEVFX_GrassBuffer".
                    vfxData.ShaderParamName_BufferTexture = "_EEVFX_" + vfxData.Name + "Buffer";
                }
                else
                {
                    vfxData.ShaderParamName_BufferTexture = "N/A";
                }
            }
        }

        /// <summary>
        /// Returns false with vfxData null for a null or empty name, without touching the lookup.
        /// Names added or renamed in the inspector are found only after Initialize rebuilds the
        /// table.
        /// </summary>
        public static bool TryGetVFXDataByName(string name, out EEVFXData vfxData)
        {
            vfxData = null;
            if (string.IsNullOrEmpty(name)
                || !_nameToVFXLookupTable.TryGetValue(name, out vfxData)
            )
            {
                return false;
            }

            return true;
        }
        #endregion PRIVATE
    }
}
