/*
 * Holds several LetterTimeDefinedGlobalAudios profiles under string keys. A current key picks
 * which profile GetLetterTimeDefinedGlobalAudiosByCurrentKey returns. OnEnable resets the current
 * key to the first entry. The setter accepts only keys present in the dictionary and otherwise
 * keeps the old key.
 */
using System.Linq;
using TalviNex.Utility.Attribute;
using UnityEngine;

namespace TalviNex.AudioControl
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "TalviNex/Audio/ZoneGlobalAudio",
        order = -500)]
    public class ZoneGlobalAudio : ScriptableObject
    {
        public string CurrentKey
        {
            get => _currentKey;
            set
            {
                // A rejected key only logs a warning, so _currentKey always stays one the
                // dictionary contains.
                if (_letterTimeDefinedGlobalAudiosSet.ContainsKey(value))
                    _currentKey = value;
                else
                {
                    Debug.LogWarning($"[ZoneGlobalAudio_키설정실패] {name}에게는 {value}에 해당하는 key가 존재하지 않습니다.");
                }
            }
        }

        [ReadOnly, SerializeField] 
        private string _currentKey = string.Empty;
        [Tooltip("존에서 사용할 오디오 프로파일을 한 개 이상 설정하세요. Key는 주로 날씨입니다.")]
        [SerializeField]
        private StringLetterTimeDefinedGlobalAudiosDictionary _letterTimeDefinedGlobalAudiosSet;

        /// <summary>
        /// 현재 키로 재생하고 있는 글자 시간대가 설정된 Global Audio를 반환합니다.
        /// </summary>
        public LetterTimeDefinedGlobalAudios GetLetterTimeDefinedGlobalAudiosByCurrentKey()
        {
            return _letterTimeDefinedGlobalAudiosSet[_currentKey];
        }

        /// <summary>
        /// Id에 해당하는 글자 시간대가 배정된 Global Audio을 가져옵니다.
        /// </summary>
        public LetterTimeDefinedGlobalAudios GetLetterTimeDefinedGlobalAudios(string id)
        {
            // Unlike the current-key getter, a missing id here gives null rather than an indexer
            // lookup.
            if (_letterTimeDefinedGlobalAudiosSet.TryGetValue(id, out var value))
                return value;
            else
            {
                Debug.LogWarning($"[Global Audio]{id}를 가진 LetterTimeDefinedGlobalAudios가 존재하지않습니다.");
                return null;
            }
        }

        private void OnEnable()
        {
            // Enumerable.First throws on an empty sequence, so the dictionary needs at least one
            // entry before enabling.
            _currentKey = _letterTimeDefinedGlobalAudiosSet.First().Key;
        }
    }
}
