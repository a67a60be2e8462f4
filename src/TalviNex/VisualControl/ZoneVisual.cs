/*
 * Asset that maps a key, described as mostly a weather ID, to a set of presets defined by time of
 * day. It also carries extra effect options for the zone. The indexer looks up a key and, on a
 * miss, logs a warning and returns null instead of throwing.
 */
using UnityEngine;


namespace TalviNex.VisualControl
{

    /// <summary>
    /// 시간에 따른 ViusalProfile을 설정하는 클래스 입니다
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(menuName = "TalviNex/LevelDesign/ZoneVisual", order = -978)]
    public class ZoneVisual : ScriptableObject
    {
        [Tooltip("존에서 사용할 비주얼 프로파일을 한 개 이상 설정하세요. Key는 주로 날씨의 ID입니다.")]
        [SerializeField] private StringLetterTimeVisualProfileDictionary _letterTimeVisualProfileDictionary;

        public LetterTimeDefinedVisualPresets this[string key]
        {
            get
            {
                if (_letterTimeVisualProfileDictionary.TryGetValue(key, out LetterTimeDefinedVisualPresets letterTimeDefinedVisualPreset))
                {
                    return letterTimeDefinedVisualPreset;
                }
                
                Debug.LogWarning($"[존 비주얼_찾기_실패] {key}에 해당하는 존 비주얼이 존재하지않습니다.");
                
                return null;
            }
        }

        /// <summary>
        /// Field-backed auto-property so Unity can serialize it. It starts as a fresh default
        /// instance, which the asset data replaces on load.
        /// </summary>
        [field: SerializeField] public EEVFXOptionsData EEVFXOptions { get; private set; } = new EEVFXOptionsData();


        [System.Serializable]
        public class EEVFXOptionsData
        {
            /// <summary>
            /// HDR color picker with alpha, so the water surface effect color can go above 1.
            /// </summary>
            [field: ColorUsage(true, true)]
            [field: SerializeField] public Color WaterSurfaceEffectColor { get; private set; } = Color.white;
            /// <summary>
            /// Single shared instance holding default values, with white as the water color.
            /// </summary>
            public static EEVFXOptionsData Default { get; private set; } = new EEVFXOptionsData();
        }
    }

}
