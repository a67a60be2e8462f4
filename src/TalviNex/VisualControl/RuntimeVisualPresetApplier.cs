/*
 * Drives a scene's 2D light and post-processing volume from the current zone's time-of-day
 * presets. Each frame, Update reads the target preset for the current time and blends toward it
 * from a saved previous preset. It then pushes the light color and intensity. A time change resets
 * the blend so the current look becomes the new starting point, and entering a level as the player
 * snaps straight to the target. Three working profiles loaded from Resources hold the previous,
 * next and current states.
 */
using renvelio.Common;
using TalviNex.Time;
using TalviNex.UI;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using static TalviNex.GameLevelTransistor;

namespace TalviNex.VisualControl
{
    /// <summary>
    /// flow: 타임 혹은 zoneSetting에서 적용 대상 변경 -> 변경할 볼륨 프로파일 및 라이트 설정 저장 -> while문에서 변경
    /// </summary>
    public class RuntimeVisualPresetApplier : MonoBehaviour
    {
        private static RuntimeVisualPresetApplier _instance;
        /// <summary>
        /// Falls back to a scene search when Awake has not yet registered an instance.
        /// </summary>
        public static RuntimeVisualPresetApplier Instance
        {
            get 
            {
                if(_instance == null)
                {
                    _instance = FindObjectOfType<RuntimeVisualPresetApplier>();
                }

                return _instance; 
            }
        }

        [SerializeField]
        private Light2D _light2D;

        [SerializeField]
        private Volume _volume;

        [Header("비주얼 보간")]
        [Tooltip("비주얼 프리셋 값들을 부드럽게 보간할 지 시간이 증가되는 순간에만 설정할지 선택합니다.")]
        private bool _lerpPresetsConstantly = true;

        private float _lerpElapsedTime;

        [Header("보간용 내부 함수들")]  

        private VisualPreset _previousVisualPreset;

        private VisualPreset _currentVisualPreset;

        private VisualPreset _nextVisualPreset;

        private void Update()
        {
            if (ZoneVisualSelector.CurrentZoneVisual == null)
            {
                return;
            }

            ZoneVisualSelector.GetVisualPresetOfCurrentTime(ref _nextVisualPreset);
            _lerpElapsedTime += UnityEngine.Time.deltaTime;
            
            // The blend fraction is the share of one in-game minute that has passed since the last
            // time change. For example, with SecondsToIncreaseMinute at 2 and 0.5 s elapsed, it is
            // 0.25. When constant blending is off it stays at 1 and jumps to the target.
            float lerpProgress = 1;
            if(_lerpPresetsConstantly)
            {
                lerpProgress = _lerpElapsedTime / TimeIncreaser.SecondsToIncreaseMinute;
            }

            // The blend is written into the current preset, whose profile is the one the volume
            // renders, so the volume follows automatically. The light still needs the explicit
            // copy below.
            VisualPreset.Lerp( ref _currentVisualPreset, in _previousVisualPreset, in _nextVisualPreset, in lerpProgress);

            ChangeLightAttributes();
        }

        private void OnEnable()
        {
            TimeManager.OnTimeChanged += InitializeLerpProperties;
            GameLevelTransistor.OnEnterGameLevelCompleted += ChangeVisualImmediately;
        }           

        private void OnDisable()
        {
            TimeManager.OnTimeChanged -= InitializeLerpProperties;
            GameLevelTransistor.OnEnterGameLevelCompleted -= ChangeVisualImmediately;
        }

        private void ChangeVisualImmediately(string scene, GameObject traveler)
        {
            // Only a traveler tagged Player triggers the snap, so other objects changing level
            // leave the visuals alone.
            if (traveler.CompareTag("Player"))
            {
                ChangeVisualImmediately();
            }
        }

        public void ChangeVisualImmediately()
        {
            // A null profile means Initialize has not yet set up the working profiles to write
            // into.
            if(_currentVisualPreset.VolumeProfile == null)
            {
                return;
            }

            if(ZoneVisualSelector.CurrentZoneVisual == null)
            {
                return;
            }

            ZoneVisualSelector.GetVisualPresetOfCurrentTime(ref _currentVisualPreset);
            Debug.Log($"[존 비주얼] {ZoneVisualSelector.CurrentZoneVisual.name}으로 라이트 및 볼륨 설정 변경");
            ChangeLightAttributes();
            // Resetting after the snap makes later frames blend from the new look rather than a
            // stale one.
            InitializeLerpProperties();
        }

        private void ChangeLightAttributes()
        {
            _light2D.color = _currentVisualPreset.LightData.LightColor;
            _light2D.intensity = _currentVisualPreset.LightData.LightIntensity;
        }

        /// <summary>
        /// Runs on each time change. It restarts the counter and copies the current light data and
        /// profile values into the previous preset, so the next blend starts from what was showing.
        /// </summary>
        private void InitializeLerpProperties()
        {
            _lerpElapsedTime = 0;
            _previousVisualPreset.LightData = _currentVisualPreset.LightData;
            _previousVisualPreset.VolumeProfile.Lerp(_previousVisualPreset.VolumeProfile, _currentVisualPreset.VolumeProfile, 1);
        }

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != null && _instance != this)
            {
                Debug.LogWarning("[RuntimeVisualPresetApplier] 하나 이상의 Instance가 생성되어 이것을 파괴합니다.");
                Destroy(gameObject);
            }

            Initialize();
        }

        private void OnValidate()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Missing references come from this GameObject's own components. All three presets
            // then start from the light's present color and intensity.
            _light2D = _light2D ? _light2D : GetComponent<Light2D>();
            _volume = _volume ? _volume : GetComponent<Volume>();

            //while 문에서 Lerp 하기 위해 저장해야 할 항목들 초기화
            _previousVisualPreset = new(new(_light2D.color, _light2D.intensity), false, Resources.Load<VolumeProfile>("RuntimeVisualApplier_Profile_Previous"));

            _nextVisualPreset = new(new(_light2D.color, _light2D.intensity), false, Resources.Load<VolumeProfile>("RuntimeVisualApplier_Profile_Next"));

            _currentVisualPreset = new(new(_light2D.color, _light2D.intensity), false, Resources.Load<VolumeProfile>("RuntimeVisualApplier_Profile_Current"));

            _volume.profile = _currentVisualPreset.VolumeProfile;
        }
    }
}
