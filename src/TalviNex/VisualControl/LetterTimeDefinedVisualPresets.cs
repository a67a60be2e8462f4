/*
 * Asset mapping each time slot of a LetterTimeSet to a VisualPreset at the same index. For a game
 * time, it finds the preset of the slot containing that time and the preset of the next slot, then
 * blends them by how far the time lies between the two slots' start times. The blend is written
 * into the caller's preset. OnValidate fills in default presets when a set is assigned but the
 * array is empty.
 */
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.VisualControl
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "TalviNex/LevelDesign/LetterTimeDefinedVisualPresets", order = -976)]
    public class LetterTimeDefinedVisualPresets : ScriptableObject
    {
        [Tooltip("비주얼 세팅의 기준이 될 글자 시간대를 설정합니다.")]
        [SerializeField] private LetterTimeSet _letterTimeSet;
        [Tooltip("각 시간대 별로 적용할 비주얼을 세팅합니다.")]
        [SerializeField] private VisualPreset[] _visualPresets;
        
        public LetterTimeSet LetterTimeSet => _letterTimeSet;
        public VisualPreset[] VisualsPresets => _visualPresets;

        /// <summary>
        /// gametime 에 해당하는 시간대 2개를 보간한 VisualPreset을 반환합니다.<br/>
        /// VisualPreset을 보간할 때 Post Processing Profile은 보간되지 않고 선행 시간대의 설정을 따릅니다
        /// </summary>
        public void GetVisualPresetByCurrentLetterTimeAndPreviousLetterTimeOfGameTime(ref VisualPreset result, GameTime gameTime)
        {
            var currentLetterTime = _letterTimeSet[gameTime];
            var nextLetterTime = _letterTimeSet.NextLetterTimeOf(gameTime);

            // The current preset is found by the game time itself and the next one by the next
            // slot's start time.
            var currentLetterPreset = GetVisualPresetOfLetterTime(gameTime);
            var nextLetterPreset = GetVisualPresetOfLetterTime(nextLetterTime.StartingTime);
            
            // If either lookup fails, result is left exactly as the caller passed it in.
            if (currentLetterPreset != null && nextLetterPreset != null)
                VisualPreset.Lerp(ref result, currentLetterPreset.Value, nextLetterPreset.Value
                                            , GetRatio(gameTime, currentLetterTime, nextLetterTime));
        }

        private VisualPreset? GetVisualPresetOfLetterTime(GameTime gameTimeOfLetterTime)
        {
            // The first slot whose range contains the time wins. _visualPresets must be at least
            // as long as the set, or indexing past its end throws.
            for (int i = 0; i < LetterTimeSet.Length; ++i)
            {
                var letterTime = LetterTimeSet[i];
                
                // gametime이 letterTime 사이에 있다면
                if (gameTimeOfLetterTime.IsBetween(letterTime.StartingTime, letterTime.EndTime))
                    return _visualPresets[i];
            }
            
            return null;
        }
        
        private float GetRatio(GameTime gameTime, LetterTime currentLetterTime, LetterTime nextLetterTime)
        {
            
            // gameTIme 기준 StartingTime과의 시간 차이(currentMinute)
            float currentMinute = (float) gameTime.GetAbsoluteDifference(currentLetterTime.StartingTime).TotalMinutes;
            
            // 다음 LetterTime StartingTime 과 현재 LetterTime StartingTime 시간 차이(nextMinute)
            float nextMinute = (float)nextLetterTime.StartingTime.GetAbsoluteDifference(currentLetterTime.StartingTime).TotalMinutes; 

            // For a slot starting at 06:00, a next slot at 12:00 and a game time of 09:00, this
            // gives 180 / 360 = 0.5.
            return currentMinute / nextMinute;
        }
        
        // 에디터에서 값이 변경되거나 에셋이 로드될 때 호출되는 메서드
        private void OnValidate()
        {
            // Defaults are created only when the array is empty, so edited presets are never
            // overwritten; the new array matches the set's length, with each entry holding a white
            // LightData.
            if (LetterTimeSet != null && (_visualPresets == null || _visualPresets.Length == 0))
            {
                _visualPresets = new VisualPreset[LetterTimeSet.Length];

                for (int i = 0; i < _visualPresets.Length; ++i) {
                    _visualPresets[i] = new VisualPreset(new LightData(Color.white, 1f), false, null);
                }
            }
        }
        
    }
    
}
