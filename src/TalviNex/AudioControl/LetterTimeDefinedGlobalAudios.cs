/*
 * Maps a game time to the GlobalAudio for this asset's letter time set. FindLetterTime scans the
 * set in order and takes the first entry whose start-to-end range contains the time. That entry's
 * Id is then looked up in _globalAudios. A miss at either step gives null, and the zone playback
 * in GlobalAudioController turns null into an empty audio ID.
 */
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.AudioControl
{
    /// <summary>
    /// 글자 시간대 별로 사운드 에섯을 정의하는 에셋입니다.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(menuName = "TalviNex/Audio/LetterTimeDefinedGlobalAudios",
        order = -499)]
    public class LetterTimeDefinedGlobalAudios : ScriptableObject
    {
        /// <summary>
        /// 오디오 세팅의 기준이 될 글자 시간대 셋입니다.<br></br>
        /// Root 에셋에 등록된 Letter Time Set을 설정하십시오.
        /// </summary>
        [Tooltip("오디오 세팅의 기준이 될 글자 시간대를 설정합니다.")]
        [SerializeField]
        private LetterTimeSet _letterTimeSet;
        /// <summary>
        /// 글자 시간대 별로 설정한 오디오입니다.
        /// </summary>
        [Tooltip("각 시간대 별로 적용할 오디오 프리셋을 세팅합니다.")]
        [SerializeField]
        private StringGlobalAudioDictionary _globalAudios;
        public GlobalAudio? GetGlobalAudioOfLetterTime(GameTime gameTime)
        {
            if (FindLetterTime(gameTime, out var foundLetterTime))
            {
                if (_globalAudios.TryGetValue(foundLetterTime.Id, out var value))
                    return value;
            }

            // This is reached both when no range contains the time and when the found letter time
            // has no audio assigned.
            Debug.LogWarning($"[전역 사운드_실패] {name}에서, {gameTime}에 해당하는 글자 시간 혹은 배정된 Global Audio가 존재하지않습니다. 기본값을 반환합니다.");
            return null;
        }
        
        private bool FindLetterTime(GameTime gameTime, out LetterTime foundLetterTime)
        {
            int index = 0;
            // The first matching entry wins, so overlapping ranges resolve to the earlier index.
            for (; index < _letterTimeSet.Length; index++)
            {
                var currentLetterTime = _letterTimeSet[index];
                if (gameTime.IsBetween(currentLetterTime.StartingTime, currentLetterTime.EndTime))
                    break;
            }

            // With no match, the loop leaves index equal to Length, so this check fails. For
            // example, a set of 3 entries with no match ends at index 3 and returns false.
            if (index >= 0 && index < _letterTimeSet.Length)
            {
                foundLetterTime = _letterTimeSet[index];
                return true;
            }
            else
            {
                foundLetterTime = null;
                return false;
            }
        }
    }
}
