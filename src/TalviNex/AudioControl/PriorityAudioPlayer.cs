using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.Core.DataAsset;
using TalviNex.Utility.Attribute;
using UnityEngine;

namespace TalviNex.AudioControl
{
    /// <summary>
    /// 우선순위별 오디오 재생을 관리하는 컴포넌트입니다
    /// <br />
    /// 사용 예시:
    /// <list type="number">
    ///     <item>LocationalAudioPlayer 근처에 가서 Awake 메세지를 출력시켜 애니메이션을 실행합니다.(이벤트)</item>
    ///     <item>5초 꿈 속에서 LocationalAudioPlayer의 재생을 멈추게 됩니다.(강제중지발생)</item>
    ///     <item>꿈 속에서 나오면 LocationalAudioPlayer를 멈추고, Awake 음악을 바로 틉니다. (LocationalAudioPlayer의 상태를 바꾸면서 강제 중지 발생)</item>
    /// </list>
    /// 이런 상황에서 우선 순위 체계 없이 오디오 재생에 대한 강제들이 발생되면,<br></br>
    ///문제가 발생할 수 있습니다. (기존 오디오 정지 명령으로 Awake 오디오도 멈춤)<br></br>
    /// 이런 상황에서 이 스크립트로 오디오 재생을 제어하면 Awake 오디오가 덜 중요한 오디오로 취급되어,   신규 오디오로 대체되거나, 정지 명령을 강제로 재생 할 수도 있습니다.
    /// </summary>
    [RequireComponent(typeof(LocationalAudioPlayer))]
    public class PriorityAudioPlayer : MonoBehaviour
    {
        /// <summary>
        /// 재생할 오디오 컨트롤러 컴포넌트 입니다.
        /// </summary>
        [InfoBox(
            "같은 오브젝트에 있는 LocationalAudioPlayer를 사용하시면서 사용하실 시 우선순위가 제대로 적용 안될 가능성이 높습니다.")]
        [SerializeField]
        private LocationalAudioPlayer _locationalAudioPlayer;

        /// <summary>
        /// 이 ScriptableObject 에셋에 우선 순위를 정의하면, 우선순위 딕셔너리를 에셋의 값으로 갱신합니다.
        /// </summary>
        [SerializeField]
        private StringToIntAsset _priorityAsset;

        /// <summary>
        /// 우선순위별 오디오 아이디가 등록된 딕셔너리
        /// </summary>
        [SerializeField]
        private StringPrioritySerializableDictionary _priorityDictionary;

        /// <summary>
        /// 현재 재생 중인 오디오의 우선순위
        /// </summary>
        private int _currentPriority = 0;

        /// <summary>
        /// 에디터에서 값이 변경될 때 호출
        /// </summary>
        private void OnValidate()
        {
            // OnValidate runs in the editor, so the reference is filled from the same object and
            // the dictionary from the asset without pressing play.
            if (_locationalAudioPlayer == null)
                _locationalAudioPlayer =
                    this.GetComponent<LocationalAudioPlayer>();
            UpdateDictionaryByAsset();
        }

        /// <summary>
        /// 초기화 작업 수행
        /// </summary>
        private void Awake()
        {
            UpdateDictionaryByAsset();
        }

        private void UpdateDictionaryByAsset()
        {
            // An empty or missing asset leaves the serialized dictionary as it was, so the asset
            // overrides the dictionary only when it has entries.
            if (_priorityAsset && _priorityAsset.Count > 0)
                _priorityDictionary = _priorityAsset.ToDictionary();
        }

        /// <summary>
        /// id에 해당하는 오디오를 전역 위치에 재생합니다.
        /// </summary>
        public void PlayGlobalByPriority(string id)
        {
            // Unlisted IDs get priority 0. A new sound replaces an active one only if its priority
            // is strictly higher, so equal priority never cuts in. When nothing is active, any
            // priority plays and becomes the current one.
            int priority = _priorityDictionary.GetValueOrDefault(id, 0);
            if (_locationalAudioPlayer.IsCurrentAudioActive())
            {
                // The stop runs before the play because interrupting through LocationalAudioPlayer
                // happens only when InterruptOnPlay is set.
                if (this._currentPriority < priority)
                {
                    StopCurrentAudio();
                    _locationalAudioPlayer.PlayGlobal(id);
                    this._currentPriority = priority;
                }
            }
            else
            {
                _locationalAudioPlayer.PlayGlobal(id);
                this._currentPriority = priority;
            }
        }

        /// <summary>
        /// id에 해당하는 오디오를 이 오브젝트의 자식으로 재생합니다.
        /// </summary>
        public void PlayAsChildObjectOfSelfByPriority(string id)
        {
            PlayAsChildObjectByPriority(id, this.transform);
        }

        /// <summary>
        /// id에 해당하는 오디오를 이 오브젝트의 위치에 재생합니다.
        /// </summary>
        public void PlayAtPositionOfSelfByPriority(string id)
        {
            PlayAtPositionByPriority(id, this.transform.position);
        }

        public void PlayAtPositionByPriority(string id, Vector3 position)
        {
            // This follows the same priority rule as PlayGlobalByPriority.
            int priority = _priorityDictionary.GetValueOrDefault(id, 0);
            if (_locationalAudioPlayer.IsCurrentAudioActive())
            {
                if (this._currentPriority < priority)
                {
                    StopCurrentAudio();
                    _locationalAudioPlayer.PlayAtPosition(id, position);
                    this._currentPriority = priority;
                }
            }
            else
            {
                _locationalAudioPlayer.PlayAtPosition(id, position);
                this._currentPriority = priority;
            }
        }

        public void PlayAsChildObjectByPriority(string id, Transform parent)
        {
            // This follows the same priority rule as PlayGlobalByPriority.
            int priority = _priorityDictionary.GetValueOrDefault(id, 0);
            if (_locationalAudioPlayer.IsCurrentAudioActive())
            {
                if (this._currentPriority < priority)
                {
                    StopCurrentAudio();
                    _locationalAudioPlayer.PlayAsChildObject(id, parent);
                    this._currentPriority = priority;
                }
            }
            else
            {
                _locationalAudioPlayer.PlayAsChildObject(id, parent);
                this._currentPriority = priority;
            }
        }

        /// <summary>
        /// _currentPriority is not reset here; it stops mattering only because IsCurrentAudioActive
        /// then returns false.
        /// </summary>
        public void StopCurrentAudio()
        {
            _locationalAudioPlayer.StopCurrentAudio();
        }

        /// <summary>
        /// These wrappers take a single string so animation events can call them.
        /// </summary>
        public void AnimationEvent_PlayPriorityGlobalAudio(string id)
        {
            PlayGlobalByPriority(id);
        }

        public void AnimationEvent_PlayPriorityAudioAsChild(string id)
        {
            PlayAsChildObjectOfSelfByPriority(id);
        }

        public void AnimationEvent_PlayPriorityAudioAtPosition(string id)
        {
            PlayAtPositionOfSelfByPriority(id);
        }
    }
}
