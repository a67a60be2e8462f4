/*
 * Plays a cat's sounds through a priority audio player. There is an idle sound on a timer whose
 * length depends on the cat's friendship level, and a flee sound gated by a cooldown and a random
 * chance. An interact sound plays on request, and a friendship-gain sound uses an id built from
 * the points gained. Until Initialize supplies the cat id, Update only counts down the flee
 * cooldown. After that, the idle timer pauses while the animator's current clip name contains any
 * excluded substring. Friendship events are received only while the component is enabled, and only
 * those for this cat id play a sound.
 */
using System.Linq;
using NaughtyAttributes;
using TalviNex.AudioControl;
using TalviNex.Friendship;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Cat.Audio
{
    /// <summary>
    ///     고양이 관련 오디오 제어하는 클래스.
    /// </summary>
    public class CatAudioController: MonoBehaviour
    {
        [SerializeField]
        private PriorityAudioPlayer _priorityAudioPlayer;

        /// <summary>
        /// The played id is this prefix with the gained points appended as text, so a prefix "Up"
        /// and 2 points plays "Up2".
        /// </summary>
        [FormerlySerializedAs("_friendshipLevelUpAudioId")]
        [InfoBox("Id에 상승한 호감도 가중치를 더하는 방식으로 작동합니다.")]
        [Label("호감도 상승 오디오 Id")]
        [SerializeField]
        private string _friendshipPointUpAudioId;
        
        [Label("도망 오디오 Id")]
        [SerializeField]
        private string _fleeAudioId;
        /// <summary>
        /// Compared against Random.value, which lies in 0 to 1, so 0.5 plays about half of the
        /// calls made after the cooldown, and 1 or more plays every one of them.
        /// </summary>
        [Label("도망 오디오 재생 확률")]
        [SerializeField]
        private float _fleeProbability = 0.5f;
        [Label("도망 오디오 쿨타임")]
        [SerializeField]
        private float _fleeCoolTime;
        /// <summary>
        /// Decreases every frame, even before Initialize and during excluded clips, so it can go
        /// far below zero; any value at or below zero means the flee sound may play.
        /// </summary>
        private float _fleeRemainTime;
        

        [Label("상호작용 오디오 Id")]
        [SerializeField]
        private string _interactAudioId;

        [Label("기본 상태 오디오 Id")]
        [SerializeField]
        private string _defaultAudioId;
        [Label("고양이 애니메이터")]
        [SerializeField]
        private Animator _animator;
        [Label("제외될 애니메이션 클립에 포함된 이름")]
        [SerializeField]
        private string[] _excludeAnimationNames;
        private string _catId;

        /// <summary>
        /// Indexed by friendship level, clamped to the array bounds, so level 5 with three entries
        /// uses the third entry.
        /// </summary>
        [FormerlySerializedAs("_coolTimeList")]
        [Label("호감도별 기본 상태 오디오 쿨타임")]
        [SerializeField]
        private float[] _defaultCoolTimeList;
        private float _defaultRemainTime;

        public void Initialize(string catId)
        {
            _catId = catId;
            // Starting the flee cooldown full means no flee sound can play during the first
            // _fleeCoolTime seconds after initialization.
            _fleeRemainTime = _fleeCoolTime;
            _defaultRemainTime = GetCurrentDefaultCoolTime();
        }

        private bool IsExcludedAnimationClip()
        {
            // Only layer 0 and its first clip info are checked; when no clip is playing, nothing
            // counts as excluded.
            var animationClipInfos = _animator.GetCurrentAnimatorClipInfo(0);
            if (animationClipInfos.Length == 0)
            {
                return false;
            }
            string currentClipName = animationClipInfos[0].clip.name;
            // Matching is by substring, so an entry "Sleep" also excludes a clip named
            // "Sleep_Loop".
            return _excludeAnimationNames.Any(excludeName => currentClipName.Contains(excludeName));
        }
        
        private void Update()
        {
            float delta = UnityEngine.Time.deltaTime;
            _fleeRemainTime -= delta;
            // The flee countdown runs above this return, so it keeps going while the idle timer is
            // paused.
            if (string.IsNullOrWhiteSpace(_catId) || IsExcludedAnimationClip())
            {
                return;
            }

            _defaultRemainTime -= delta;
            if (_defaultRemainTime <= 0)
            {
                // The next interval is read for the current friendship level, so a level change
                // only affects intervals started after it.
                _defaultRemainTime = GetCurrentDefaultCoolTime();
                _priorityAudioPlayer.PlayAsChildObjectOfSelfByPriority(_defaultAudioId);
            }
        }

        public void PlayFleeAudio()
        {
            if (_fleeRemainTime <= 0 && Random.value <= _fleeProbability)
            {
                _priorityAudioPlayer.PlayAsChildObjectOfSelfByPriority(_fleeAudioId);
                _fleeRemainTime = _fleeCoolTime;
            }
        }

        public void PlayInteractAudio()
        {
            _priorityAudioPlayer.PlayAsChildObjectOfSelfByPriority(_interactAudioId);
        }

        public void StopCurrentAudio()
        {
            _priorityAudioPlayer.StopCurrentAudio();
        }

        private void OnEnable()
        {
            FriendshipHandler.OnFriendshipActionPerformed += OnPerformFriendshipAction;
        }

        private void OnDisable()
        {
            FriendshipHandler.OnFriendshipActionPerformed -= OnPerformFriendshipAction;
        }

        private void OnPerformFriendshipAction(string characterid, string _, int point)
        {
            // The second event argument is ignored; events for other characters are dropped.
            if (_catId == characterid)
                _priorityAudioPlayer.PlayAsChildObjectOfSelfByPriority(_friendshipPointUpAudioId + point.ToString());
        }

        private float GetCurrentDefaultCoolTime()
        {
            int index = GetCoolTimeListIndex();
            // With an empty list the clamp range is 0 to -1, so the index is out of range and this
            // branch runs; float.MaxValue then keeps the idle timer from reaching zero in
            // practice.
            if (index < 0 || index >= _defaultCoolTimeList.Length)
            {
                Debug.LogError("[CatAudioController] 쿨타임에 대한 리스트가 존재하지 않습니다.");
                return float.MaxValue;
            }

            return _defaultCoolTimeList[index];
        }

        private int GetCoolTimeListIndex()
        {
            return Mathf.Clamp(FriendshipHandler.GetFriendshipLevel(_catId), 0, _defaultCoolTimeList.Length - 1);
        }
    }
}
