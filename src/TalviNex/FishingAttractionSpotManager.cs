/*
 * Cycles through child attraction spots: it waits a random interval, activates one spot chosen at
 * random (avoiding the previous one when possible), keeps it for a random duration, then
 * deactivates it and rolls new times. Starting fishing freezes this tracking. Ending fishing at
 * the active spot ends that activation early. Save stores the timers, activated flag and spot
 * index under keys built from the component's unique ID. Load restores them and sets a flag so
 * that the next OnEnable keeps the restored timing instead of starting a fresh cycle.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TalviNex.Save;
using TalviNex.Core;

namespace TalviNex
{
    /// <summary>
    /// 낚시 유인 지점을 일정 간격으로 무작위 활성화하고 그 상태를 저장합니다.
    /// </summary>
    public class FishingAttractionSpotManager : MonoBehaviour, IFishingEvent, ISaveSession
    {
        /// <summary>
        /// Filled once by Initialize with every child spot, inactive ones included, so list indices
        /// are what Save and Load store.
        /// </summary>
        private readonly List<FishingAttractionSpot> _attractionSpots = new();

        [SerializeField, BoxGroup("생성 간격(초)"), Label("최소")] private float _minInterval;
        [SerializeField, BoxGroup("생성 간격(초)"), Label("최대")] private float _maxInterval;
        [SerializeField, BoxGroup("유지 시간(초)"), Label("최소")] private float _minDuration;
        [SerializeField, BoxGroup("유지 시간(초)"), Label("최대")] private float _maxDuration;

        private FishingAttractionSpot _lastSpot;

        /// <summary>
        /// Start of the current cycle: the spot turns on at this time plus the interval and off at
        /// this time plus interval plus duration.
        /// </summary>
        private float _lastActivationTime;
        private bool _attractionSpotActivated;
        /// <summary>
        /// Only stops Update from checking; Time.time keeps running, so a cycle that fell due
        /// during fishing fires on the first frame after it ends.
        /// </summary>
        private bool _pauseActivationTracking;

        private float _activationDuration;
        private float _activationInterval;
        private bool _isLoaded;
        private bool _isInitialized;

#region Const Fields
        private const string SAVE_PREFIX_INTERVAL = "_fs__activationInterval";
        private const string SAVE_PREFIX_DURATION = "_fs__activationDuration";
        private const string SAVE_PREFIX_LAST_ACTIVATION_TIME = "_fs__lastActivationTime";
        private const string SAVE_PREFIX_SPOT_ACTIVATED = "_fs__attractionSpotActivated";
        private const string SAVE_PREFIX_LAST_SPOT_INDEX = "_fs__lastSpot";
#endregion
        private void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Load can run before Awake and calls this too; the guard keeps the spot list from
            // being collected twice.
            if (_isInitialized) return;

            GetComponentsInChildren(true, _attractionSpots);
            _attractionSpots.ForEach(spot => spot.gameObject.SetActive(false)); // 비활성화 상태부터 시작

            _isInitialized = true;
        }

        private void OnEnable()
        {
            // Consumes the flag set by Load so restored timing survives one enable; later enables
            // start a fresh cycle.
            if (_isLoaded)
            {
                _isLoaded = false;
                return;
            }

            _pauseActivationTracking = false;
            _attractionSpotActivated = false;
            _lastActivationTime = UnityEngine.Time.time;
            // The first wait lies between the minimum and maximum interval, as every later one.
            _activationInterval = Random.Range(_minInterval, _maxInterval);
            _activationDuration = Random.Range(_minDuration, _maxDuration);
        }

        private void Update()
        {
            if (_pauseActivationTracking) return;

            // E.g. cycle start 10, interval 5 and duration 8: a spot activates at 15 and
            // deactivates at 23, when a new cycle starts from 23.
            float time = UnityEngine.Time.time;

            // 삽입 시간이 되면 위치 하나 선택
            if (!_attractionSpotActivated && time >= _lastActivationTime + _activationInterval)
                ActivateRandomSpot();

            // 유지시간이 지나면 표시 해제
            if (_attractionSpotActivated && time >= _lastActivationTime + _activationInterval + _activationDuration)
                DeactivateCurrentSpot();
        }

        private void ActivateRandomSpot()
        {
            if (_attractionSpotActivated) return;

            FishingAttractionSpot previousSpot = _lastSpot;
            // GetRandomAttractionSpot overwrites _lastSpot, so the previous spot has to be
            // captured before the call.
            FishingAttractionSpot spot = GetRandomAttractionSpot();

            // When the same spot is picked again it is left alone, so it is not switched off right
            // before it is activated.
            if (previousSpot != null && previousSpot != spot) previousSpot.Deactivate(); // 최근 지점 비활성화

            spot.Activate();

            _attractionSpotActivated = true;
        }

        private void DeactivateCurrentSpot()
        {
            if (!_attractionSpotActivated) return;

            // The next cycle is measured from this moment, whether the duration ran out or fishing
            // ended the activation early.
            _lastActivationTime = UnityEngine.Time.time;
            _activationInterval = Random.Range(_minInterval, _maxInterval);
            _activationDuration = Random.Range(_minDuration, _maxDuration);

            if (_lastSpot != null) _lastSpot.Deactivate(); // 최근 지점 비활성화
            _attractionSpotActivated = false;
        }

        void IFishingEvent.OnStartFishing(FishingZone fishingZone)
        {
            _pauseActivationTracking = true;
        }

        void IFishingEvent.OnEndFishing(FishingZone fishingZone)
        {
            // Catching at the active spot ends its activation at once and restarts the cycle;
            // fishing elsewhere only resumes tracking.
            if (_lastSpot == fishingZone) DeactivateCurrentSpot();
            _pauseActivationTracking = false;
        }

        private FishingAttractionSpot GetRandomAttractionSpot() // 가능하다면 최근 지점은 제외
        {
            if (_attractionSpots.Count <= 0) return null;

            FishingAttractionSpot spot = null;
            // Rerolls up to 1000 times to avoid repeating the last spot; with a single spot every
            // try matches and that spot is returned anyway.
            for (int i = 1000; i > 0; i--)
            {
                spot = _attractionSpots.RandomElement();
                if (spot != _lastSpot) break;
            }

            _lastSpot = spot;
            return spot;
        }

#region Save & Load Methods
        void ISaveSession.Save()
        {
            string key = UniqueIDManager.GetUniqueID(this);

            SaveFunction.Save(key + SAVE_PREFIX_INTERVAL, _activationInterval);
            SaveFunction.Save(key + SAVE_PREFIX_DURATION, _activationDuration);
            SaveFunction.Save(key + SAVE_PREFIX_LAST_ACTIVATION_TIME, _lastActivationTime);
            SaveFunction.Save(key + SAVE_PREFIX_SPOT_ACTIVATED, _attractionSpotActivated);
            // Stores a list index instead of an object reference; IndexOf gives -1 when no spot
            // has been chosen yet, which Load reads back as null.
            SaveFunction.Save(key + SAVE_PREFIX_LAST_SPOT_INDEX, _attractionSpots.IndexOf(_lastSpot));
        }

        void ISaveSession.Load()
        {
            string key = UniqueIDManager.GetUniqueID(this);

            // Each missing key stops loading at once, leaving earlier fields overwritten but
            // _isLoaded false, so the next OnEnable rolls a fresh cycle.
            if (!SaveFunction.Load(key + SAVE_PREFIX_INTERVAL, out _activationInterval)) return;
            if (!SaveFunction.Load(key + SAVE_PREFIX_DURATION, out _activationDuration)) return;
            if (!SaveFunction.Load(key + SAVE_PREFIX_LAST_ACTIVATION_TIME, out _lastActivationTime)) return;

            if (!SaveFunction.Load(key + SAVE_PREFIX_SPOT_ACTIVATED, out _attractionSpotActivated)) return;
            if (!SaveFunction.Load(key + SAVE_PREFIX_LAST_SPOT_INDEX, out int lastSpotIndex)) return;

            // Makes sure the list is filled before indexing into it, even when Load runs before
            // Awake.
            Initialize();
            _lastSpot = lastSpotIndex >= 0 ? _attractionSpots[lastSpotIndex] : null;
            // Only the object is re-enabled here; Update later deactivates it through the normal
            // cycle.
            if (_attractionSpotActivated && _lastSpot) _lastSpot.gameObject.SetActive(true);

            _pauseActivationTracking = false;
            _isLoaded = true;
        }
#endregion
    }
}
