using ClockStone;
using TalviNex.Utility.Attribute;
using UnityEngine;

namespace TalviNex.AudioControl
{
    /// <summary>
    /// 이 컴포넌트는 원하는 오디오를 위치 시스템 오디오로 재생합니다.
    /// 기본적으로 현재 오디오의 상태를 관리하는 컴포넌트입니다.
    /// 3D 위치 사운드 효과를 사용하려면 이를 아이디 단위로 만들어서 사용하십시오.
    /// </summary>
    public class LocationalAudioPlayer : MonoBehaviour
    {
        /// <summary>
        /// 이 스크립트가 재생할 오디오 Id입니다.
        /// </summary>
        [Tooltip("미리 AudioID를 저장하고 사용하시려면 여기에 입력하세요")]
        public string AudioID;

        /// <summary>
        /// 이 컴포넌트를 통해 현재 재생 중인 오디오 유니티 객체입니다.
        /// 이는 기본적으로 새로운 사운드가 재생되면 갱신됩니다. 
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private AudioObject _currentAudioObject;

        /// <summary>
        /// 새 오디오를 재생할 때 현재 재생 중인 오디오를 멈출지 여부입니다.
        /// </summary>
        [SerializeField]
        public bool InterruptOnPlay;

        /// <summary>
        /// 현재 오디오 객체의 재생 시간을 캐시합니다.
        /// 같은 객체 참조라도, 시간이 다르면 다른 객체로 판정합니다.
        /// </summary>
        private double _currentAudioObjectStartedTime;

        /// <summary>
        /// 이 오디오 플레이어가 할당된 오브젝트를 부모 오브젝트로 가지는 3D 로컬 사운드를 실행합니다. <br></br>
        /// <code> AudioID 필드에 아이디를 입력하고 사용하세요. </code>
        /// </summary>
        public void PlayPredefinedAudioAsChildObjectOfSelf()
        {
            PlayAsChildObject(AudioID, this.transform);
        }

        /// <summary>
        /// 이 오디오 플레이어가 할당된 오브젝트를 부모 오브젝트로 가지는 3D 로컬 사운드를 실행합니다. <br></br>
        /// 매개변수에 사운드 에셋 아이디를 설정합니다.
        /// </summary>
        public void PlayAsChildObjectOfSelf(string id)
        {
            PlayAsChildObject(id, this.transform);
        }

        /// <summary>
        /// 지정한 부모 오브젝트를 가지는 3D 로컬 사운드를 실행합니다. <br></br>
        /// 매개변수에 사운드 에셋 아이디와 부모 트랜스폼을 설정합니다.
        /// </summary>
        public void PlayAsChildObject(string id, Transform parent)
        {
            // Play can return null, for example when AudioToolkit does not play the ID; the
            // tracked object is then kept.
            AudioObject audioObject = AudioController.Play(id, parent);
            if (audioObject)
            {
                // The previous sound is stopped only after the new one has actually started, so a
                // failed play never silences the old sound.
                if (InterruptOnPlay)
                {
                    StopCurrentAudio();
                }

                // The start time is stored with the reference because AudioToolkit can reuse one
                // AudioObject for a later sound; a different start time means the tracked sound is
                // over.
                _currentAudioObjectStartedTime = audioObject.startedPlayingAtTime;
                _currentAudioObject = audioObject;
            }

            // This drops the reference once the pooled object has been reused for some other
            // sound.
            if (_currentAudioObject != null
                && _currentAudioObjectStartedTime != _currentAudioObject.startedPlayingAtTime)
            {
                _currentAudioObject = null;
            }
        }

        /// <summary>
        /// 설정한대로 현재 오브젝트 좌표에 Predefined 사운드를 재생합니다.
        /// </summary>
        public void PlayPredefinedAudioAtPositionOfSelf()
        {
            PlayAtPosition(AudioID, this.transform.position);
        }

        /// <summary>
        /// 설정한대로 임의의 좌표에 Predefined 사운드를 재생합니다.
        /// </summary>
        public void PlayPredefinedAudioAtPosition(Vector3 position)
        {
            PlayAtPosition(AudioID, position);
        }

        /// <summary>
        /// 매개변수대로 현재 오브젝트 좌표에 오디오를 재생합니다.
        /// </summary>
        public void PlayAtPositionOfSelf(string id)
        {
            PlayAtPosition(id, this.transform.position);
        }

        /// <summary>
        /// 매개변수대로 지정한 좌표에 오디오를 재생합니다.
        /// </summary>
        public void PlayAtPosition(string id, Vector3 position)
        {
            AudioObject audioObject = AudioController.Play(id, position);
            if (audioObject)
            {
                if (InterruptOnPlay)
                {
                    StopCurrentAudio();
                }

                _currentAudioObjectStartedTime = audioObject.startedPlayingAtTime;
                _currentAudioObject = audioObject;
            }

            if (_currentAudioObject != null
                && _currentAudioObjectStartedTime != _currentAudioObject.startedPlayingAtTime)
            {
                _currentAudioObject = null;
            }
        }

        /// <summary>
        /// 설정한대로 Global 사운드를 재생합니다.
        /// </summary>
        public void PlayPredefinedAudioAsGlobal()
        {
            PlayGlobal(AudioID);
        }

        /// <summary>
        /// 매개변수대로 Global 사운드를 재생합니다.
        /// </summary>
        public void PlayGlobal(string id)
        {
            AudioObject audioObject = AudioController.Play(id);
            if (audioObject)
            {
                if (InterruptOnPlay)
                {
                    StopCurrentAudio();
                }

                _currentAudioObjectStartedTime = audioObject.startedPlayingAtTime;
                _currentAudioObject = audioObject;
            }

            if (_currentAudioObject != null
                && _currentAudioObjectStartedTime != _currentAudioObject.startedPlayingAtTime)
            {
                _currentAudioObject = null;
            }
        }

        /// <summary>
        /// 현재 재생 중인 오디오를 즉시 멈춥니다. 페이드 아웃을 사용하시려면 fadeOutLength에 값을 설정하세요.
        /// </summary>
        public void StopCurrentAudio(float fadeOutLength = 0f)
        {
            // The stop is skipped unless the tracked object is still playing the sound this
            // component started.
            if (IsCurrentAudioActive())
                _currentAudioObject.Stop(fadeOutLength);
        }

        /// <summary>
        /// 현재 재생 중인 오디오를 즉시 일시정지합니다. 페이드 아웃을 사용하시려면 fadeOutLength에 값을 설정하세요.
        /// </summary>
        public void PauseCurrentAudio(float fadeOutLength = 0f)
        {
            if (IsCurrentAudioActive())
                _currentAudioObject.Pause(fadeOutLength);
        }

        public void ResumeCurrentAudio()
        {
            // Resume requires the object to be paused and still be the same sound by start time,
            // so a reused pooled object is never resumed.
            if (_currentAudioObject &&
                _currentAudioObject.IsPaused(true) &&
                _currentAudioObjectStartedTime == _currentAudioObject.startedPlayingAtTime)
                _currentAudioObject.Play();
        }

        /// <summary>
        /// 실행했던 오디오가 현재 재생 중인 상태인지 체크합니다.
        /// 실행했던 오디오가 아예 재생이 끝나면 false를 반환합니다.
        /// </summary>
        public bool IsCurrentAudioActive()
        {

            // All four checks must pass: the object exists, is enabled, is playing, and still has
            // the recorded start time.
            return _currentAudioObject && _currentAudioObject.isActiveAndEnabled &&
                   _currentAudioObject.IsPlaying() &&
                   _currentAudioObjectStartedTime == _currentAudioObject.startedPlayingAtTime;
        }
    }
}
