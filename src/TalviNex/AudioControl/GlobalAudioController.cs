using System.Collections;
using UnityEngine;
using ClockStone;
using TalviNex.Time;

namespace TalviNex.AudioControl
{
    /// <summary>
    /// 전역 사운드를 관리하는 사운드 컨트롤러입니다.
    /// 씬 별로 지정된 음악과 환경음을 자동으로 실행하며, 외부에서 직접 제어할 수도 있습니다.
    /// </summary>
    public class GlobalAudioController : MonoBehaviour
    {
        /// <summary>
        /// 글로벌 사운드 컨트롤러의 싱글톤 인스턴스
        /// </summary>
        public static GlobalAudioController Instance => _instance;
        /// <summary>
        /// Only the first instance to wake keeps this slot; later ones destroy their own
        /// GameObject, so the static flags below belong to that first instance.
        /// </summary>
        private static GlobalAudioController _instance;

        /// <summary>
        /// 글로벌 사운드 컨트롤러가 현재 인식하고 있는 존 아이디입니다.
        /// </summary>
        private static string _currentSceneOfController = string.Empty;

        /// <summary>
        /// 강제로 멈추도록 했을때 존에서 설정된 음악의 재생을 금하기 위한 정적 스위치입니다.
        /// </summary>
        private static bool _stopZoneMusic = false;

        /// <summary>
        /// 강제로 멈추도록 했을때 존에서 설정된 주변음의 재생을 금하기 위한 정적 스위치입니다.
        /// </summary>
        private static bool _stopZoneAmbienceSound = false;

        /// <summary>
        /// 글로벌 컨트롤러가 마지막으로 재생한 주변음의 아이디입니다.
        /// 기본 값은 string.Empty이며, 이 값과 같은 아이디의 주변음 재생 요청은 무시합니다.
        /// </summary>
        private static string _currentAmbienceSoundID = string.Empty;
        [SerializeField]
        private StringZoneGlobalAudioDictionary _zoneGlobalAudios;

        private IEnumerator _playingAmbienceSoundCoroutine;

        public static string CurrentAmbienceSoundID => _currentAmbienceSoundID;

        private float _cachedSFXVolume;

        /// <summary>
        /// The statics outlive the instance, so they are reset here when a new instance takes the
        /// slot; otherwise state from an earlier instance would carry over.
        /// </summary>
        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                _currentSceneOfController = string.Empty;
                _stopZoneMusic = false;
                _stopZoneAmbienceSound = false;
                _currentAmbienceSoundID = string.Empty;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Handlers are added here and removed in OnDisable, so a disabled controller ignores time,
        /// level and loading events.
        /// </summary>
        private void OnEnable()
        {
            TimeManager.OnTimeChanged += PlayMusicOfCurrentZone;
            TimeManager.OnTimeChanged += PlayAmbienceSoundOfCurrentZone;
            // This is added before the two zone-playing handlers so the zone is already recorded
            // when they run, assuming the event calls handlers in the order they were added.
            GameLevelTransistor.OnEnterGameLevelCompleted +=SetCurrentSceneOfPlayer;
            GameLevelTransistor.OnEnterGameLevelCompleted += this.PlayMusicOfZoneIfItsPlayer;
            GameLevelTransistor.OnEnterGameLevelCompleted += this.PlayAmbienceSoundOfZoneIfItsPlayer;
            
            GameLoader.OnStartLoading += StopMusicOnLoadingStart;
            GameLoader.OnEndLoading += PlayZoneMusicOnLoadingEnd;
        }

        private void OnDisable()
        {
            TimeManager.OnTimeChanged -= PlayMusicOfCurrentZone;
            TimeManager.OnTimeChanged -= PlayAmbienceSoundOfCurrentZone;
            GameLevelTransistor.OnEnterGameLevelCompleted -= SetCurrentSceneOfPlayer;
            GameLevelTransistor.OnEnterGameLevelCompleted -= this.PlayMusicOfZoneIfItsPlayer;
            GameLevelTransistor.OnEnterGameLevelCompleted -= this.PlayAmbienceSoundOfZoneIfItsPlayer;
            
            GameLoader.OnStartLoading -= StopMusicOnLoadingStart;
            GameLoader.OnEndLoading -= PlayZoneMusicOnLoadingEnd;
        }

        /// <summary>
        /// Only the object tagged "Player" moves the controller's zone; other travellers entering a
        /// level change nothing.
        /// </summary>
        private void SetCurrentSceneOfPlayer(string scene, GameObject traveler)
        {
            if (traveler.CompareTag("Player"))
                _currentSceneOfController = scene;
        }

        /// <summary>
        /// 음악을 실행합니다. 실행시 존에서 재생하는 음악이 강제로 재생되지 않도록 합니다. 이 상태에서 음악을 멈출 때는 StopMusic 함수의 playCurrentZoneMusicAfterStopThisMusic 매개변수 값을 false로 하면 안됩니다.
        /// </summary>
        /// <param name="musicID">AudioToolkit 오디오 아이디</param>
        public void PlayMusic(string musicID)
        {
            // The flag is set before playing so that later time or zone events do not replace this
            // music with the zone's music.
            _stopZoneMusic = true;
            PlayMusicInternal(musicID);
        }

        /// <summary>
        /// 음악을 페이드 아웃합니다.
        /// </summary>
        /// <param name="playCurrentZoneMusicAfterStopThisMusic">음악 릴레이를 위해서는 false로, 현재 영역의 음악 상태를 복원하고자 한다면 true로 설정하세요.</param>
        public void StopMusic(bool playCurrentZoneMusicAfterStopThisMusic)
        {
            StopMusic(playCurrentZoneMusicAfterStopThisMusic,
                AudioController.Instance.musicCrossFadeTime);
        }

        /// <summary>
        /// 음악을 페이드 아웃합니다.
        /// </summary>
        /// <param name="playCurrentZoneMusicAfterStopThisMusic">음악 릴레이를 위해서는 false로, 현재 영역의 음악 상태를 복원하고자 한다면 true로 설정하세요.</param>
        /// <param name="fadeOutTime">페이드 아웃 시간</param>
        public void StopMusic(bool playCurrentZoneMusicAfterStopThisMusic, float fadeOutTime)
        {
            // The flag is always cleared first. With true, the zone music replaces the current
            // track through PlayMusicOfCurrentZone and StopMusic is never called; with false, the
            // music fades out and nothing follows until a later zone event.
            _stopZoneMusic = false;
            if (playCurrentZoneMusicAfterStopThisMusic)
            {
                PlayMusicOfCurrentZone();
                return;
            }

            AudioController.StopMusic(fadeOutTime);
        }

        /// <summary>
        /// 음악을 일시정지합니다. 음악 크로스페이드 시간 동안 페이드 아웃하면서 음악을 멈춥니다.
        /// </summary>
        public void PauseMusic()
        {
            AudioController.PauseMusic(AudioController.Instance.musicCrossFadeTime);
        }

        public void PauseMusic(float fadeOutTime)
        {
            AudioController.PauseMusic(fadeOutTime);
        }

        public void ResumeMusic()
        {
            AudioController.UnpauseMusic(AudioController.Instance.musicCrossFadeTime);
        }

        public void ResumeMusic(float fadeOutTime)
        {
            AudioController.UnpauseMusic(fadeOutTime);
        }

        /// <summary>
        /// 환경음을 실행합니다. 실행시 존에서 재생하는 환경음이 강제로 재생되지 않도록 합니다. 이 상태에서 환경음을 멈출 때는 StopAmbienceSound 함수의 playCurrentZoneSoundAfterStopThisSound 매개변수 값을 false로 하면 안됩니다.
        /// </summary>
        /// <param name="ambienceSoundID">AudioToolkit 오디오 아이디</param>
        public void PlayAmbienceSound(string ambienceSoundID)
        {
            // The coroutine started here is not stored in _playingAmbienceSoundCoroutine, so a
            // later zone request cannot stop it before its fade finishes.
            _stopZoneAmbienceSound = true;
            StartCoroutine(PlayAmbienceSoundCoroutine(ambienceSoundID));
        }

        /// <summary>
        /// 환경음을 페이드 아웃합니다.
        /// </summary>
        /// <param name="playCurrentZoneSoundAfterStopThisSound">음악 릴레이를 위해서는 false로, 현재 영역의 음악 상태를 복원하고자 한다면 true로 설정하세요.</param>
        public void StopAmbienceSound(bool playCurrentZoneSoundAfterStopThisSound)
        {
            _stopZoneAmbienceSound = false;
            // The full cross-fade time is used for the stop, while the coroutine uses half of it
            // for each leg.
            float duration =
                AudioController.Instance.ambienceSoundCrossFadeTime;
            if (playCurrentZoneSoundAfterStopThisSound)
            {
                PlayAmbienceSoundOfCurrentZone();
                return;
            }

            // With false, _currentAmbienceSoundID is cleared, so a later request for that same
            // ID plays it again.
            AudioController.StopCategory("AmbienceSound", duration);
            _currentAmbienceSoundID = string.Empty;
        }


        /// <summary>
        /// 현재 글로벌 컨트롤러가 인식하고 있는 씬을 토대로 해당 씬의 
        /// 음악을 재생합니다.
        /// </summary>
        public void PlayMusicOfCurrentZone()
        {
            PlayMusicOfZone(_currentSceneOfController);
        }

        /// <summary>
        /// 현재 글로벌 컨트롤러가 인식하고 있는 씬을 토대로 해당 씬의 
        /// 환경음을 재생합니다.
        /// </summary>
        public void PlayAmbienceSoundOfCurrentZone()
        {
            PlayAmbienceSoundOfZone(_currentSceneOfController);
        }


        public void PlayMusicOfZoneIfItsPlayer(string scene, GameObject traveler)
        {
            if (traveler.CompareTag("Player"))
                PlayMusicOfZone(scene);
        }

        /// <summary>
        /// 지정된 씬 아이디를 토대로 해당 씬의 
        /// 음악을 재생합니다.
        /// </summary>
        /// <param name="zoneID">존 아이디</param>
        public void PlayMusicOfZone(string zoneID)
        {
            // This returns while an explicit PlayMusic or a load is holding the zone music off.
            if (_stopZoneMusic)
                return;

            string newZoneMusicID = string.Empty;

            // An unknown zone, or a time slot with no entry, leaves the ID null or empty, which
            // PlayMusicInternal turns into "Empty_Music".
            if (_zoneGlobalAudios.TryGetValue(zoneID, out var zoneGlobalAudio))
            {
                LetterTimeDefinedGlobalAudios lighting = zoneGlobalAudio.GetLetterTimeDefinedGlobalAudiosByCurrentKey();
                GameDateTime now = TimeManager.CurrentTime;
                GlobalAudio? result = lighting.GetGlobalAudioOfLetterTime(now.TimeOfDay);
                newZoneMusicID = result?.MusicID;
            }
            else
            {
                Debug.Log($"[존 음악_재생_공백] 존 아이디'{zoneID}'로 구성된 존 음악이 없습니다. 공백 음악으로 대체합니다.");
            }

            PlayMusicInternal(newZoneMusicID);
        }

        private void PlayMusicInternal(string musicID)
        {
          
            // An empty ID is replaced with "Empty_Music" rather than skipped, so a zone with no
            // music actively switches to that clip.
            if (string.IsNullOrEmpty(musicID))
            {
                musicID = "Empty_Music";
                Debug.Log($"[음악_재생_공백] 입력된 음악 아이디가 공백입니다. '{ musicID }'으로 설정합니다.");
            }

            // If the requested music is already playing, it is not restarted, so repeated time
            // ticks do not restart the track.
            if ( AudioController.GetCurrentMusic() != null && AudioController.GetCurrentMusic().audioID == musicID)
            {
                Debug.Log($"[음악_재생_무시] {musicID}는 현재 재생 중인 음악입니다. 재생 명령을 무시합니다.");
                return;
            }

            AudioController.PlayMusic(musicID, 1.0f, 0, 0);
            Debug.Log($"[음악_재생] {musicID}를 새롭게 재생합니다. ");
        }


        public void PlayAmbienceSoundOfZoneIfItsPlayer(string scene, GameObject traveler)
        {
            if (traveler.CompareTag("Player"))
                PlayAmbienceSoundOfZone(scene);
        }

        /// <summary>
        /// 지정된 씬 아이디를 토대로 해당 씬의 
        /// 환경음을 재생합니다.
        /// </summary>
        /// <param name="zoneID">존 아이디</param>
        public void PlayAmbienceSoundOfZone(string zoneID)
        {
            if (_stopZoneAmbienceSound)
                return;

            string newZoneAmbienceSoundID = string.Empty;

            if (_zoneGlobalAudios.TryGetValue(zoneID, out var zoneGlobalAudio))
            {
                LetterTimeDefinedGlobalAudios lighting = zoneGlobalAudio.GetLetterTimeDefinedGlobalAudiosByCurrentKey();
                GameDateTime now = TimeManager.CurrentTime;
                GlobalAudio? result = lighting.GetGlobalAudioOfLetterTime(now.TimeOfDay);
                newZoneAmbienceSoundID = result?.AmbienceID;
            }
            else
            {
                Debug.Log($"[존 환경음_재생_공백] 존 아이디 '{zoneID}'로 구성된 존 환경음이 없습니다. 공백 환경음으로 대체합니다.");
            }

            // Any earlier zone coroutine is stopped first, so a fade-out still running cannot
            // later start an outdated sound on top of this one.
            if (_playingAmbienceSoundCoroutine != null)
            {
                StopCoroutine(_playingAmbienceSoundCoroutine);
            }

            _playingAmbienceSoundCoroutine = PlayAmbienceSoundCoroutine(newZoneAmbienceSoundID);
            StartCoroutine(_playingAmbienceSoundCoroutine);
        }

        /// <summary>
        /// 현재 주변음이 재생하는 사운드가 재생하려는 사운드와 다른 경우 페이드 아웃 후 다시 페이드 인하며 주변음을 변경합니다.
        /// </summary>
        /// <param name="newAmbienceSoundID">재생하려는 주변음 클립입니다.</param>
        private IEnumerator PlayAmbienceSoundCoroutine(string newAmbienceSoundID)
        {
            if (string.IsNullOrEmpty(newAmbienceSoundID))
            {
                newAmbienceSoundID = "Empty_AMB";
                Debug.Log($"[환경음_재생_공백] 입력된 환경음 아이디가 공백입니다. '{"Empty_AMB"}'을 자동 실행합니다.");
            }

            // The comparison uses the last ID this controller started, not what is actually
            // playing, so a sound stopped by other code can block a replay of the same ID.
            if (string.Equals(_currentAmbienceSoundID, newAmbienceSoundID))
            {
                Debug.Log($"[환경음_재생_무시] {newAmbienceSoundID}는 현재 재생 중인 환경음입니다. 재생 명령을 무시합니다.");
                yield break;
            }


            bool isPlaying = AudioController.GetCurrentAmbienceSound() != null;
            // Half the cross-fade is used for each leg; for example, a 2 s setting gives a 1 s
            // fade-out, then a 1 s fade-in.
            var fadeTime = AudioController.Instance.ambienceSoundCrossFadeTime / 2f;

            if (isPlaying)
            {
                AudioController.StopCategory("AmbienceSound", fadeTime);
                // This waits for the fade-out to finish so the new sound is not cut off by the
                // category stop.
                yield return new WaitForSeconds(fadeTime);
            }

            AudioController.PlayAmbienceSound(newAmbienceSoundID, 1.0f, 0, 0);
            AudioController.FadeInCategory("AmbienceSound", fadeTime, true);
            Debug.Log($"[환경음_재생] {newAmbienceSoundID}를 새롭게 재생합니다. ");
            // The ID is recorded only after playback starts; a coroutine stopped during the wait
            // leaves the old ID in place.
            _currentAmbienceSoundID = newAmbienceSoundID;
        }

        /// <summary>
        /// StopMusic and StopAmbienceSound clear the flags, so the flags are set again afterwards;
        /// the order matters. SFX is muted for the load and its volume is cached for the restore.
        /// </summary>
        private void StopMusicOnLoadingStart()
        {
            StopMusic(false);
            StopAmbienceSound(false);
            _cachedSFXVolume = AudioController.GetCategoryVolume("SFX");
            AudioController.SetCategoryVolume("SFX", 0);
            _stopZoneMusic = true;
            _stopZoneAmbienceSound = true;   
        }
        /// <summary>
        /// The flags are cleared before the zone calls, or those calls would return at once.
        /// </summary>
        private void PlayZoneMusicOnLoadingEnd()
        {
            _stopZoneMusic = false;
            _stopZoneAmbienceSound = false;
            PlayMusicOfCurrentZone();
            PlayAmbienceSoundOfCurrentZone();
            AudioController.SetCategoryVolume("SFX", _cachedSFXVolume);
        }
    }

}
