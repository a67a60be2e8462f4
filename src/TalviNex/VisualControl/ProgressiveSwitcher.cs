/*
 * Fades a set of 2D lights between zero and their scene-authored intensities, either instantly or
 * over a configurable time in a coroutine. Awake takes a snapshot of each light's intensity, and
 * every later turn-on uses those values as targets. The lights must therefore be assigned before
 * Awake runs. TurnOn and TurnOff both go through StartRoutine, which stops any running fade before
 * it starts StartProgressCoroutine. That coroutine raises the start event, calls Lerp once per
 * frame and raises the end event. The negative execution order runs this Awake before scripts at
 * the default order.
 */
using TalviNex.Utility.Attribute;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;

namespace TalviNex.VisualControl
{

    [DefaultExecutionOrder(-1)]
    public class ProgressiveSwitcher : MonoBehaviour
    {
        [Header("켜지는 데, 꺼지는 데 걸리는 시간")]
        [SerializeField] private float _turnOnTime = 3.0f;
        [SerializeField] private float _turnOffTime = 3.0f;

        [Header("라이트 (FindProgressiveObjects를 실행하거나 수동으로 넣어주세요)")]
        [SerializeField] private Light2D[] _light2Ds;

        [Header("자동으로 켜지기 시작할 때 호출")]
        public UnityEvent OnTurnOnStart = new UnityEvent();
        [Header("자동으로 켜지는 것이 끝났을 때 호출")]
        public UnityEvent OnTurnOnEnd = new UnityEvent();

        [Header("자동으로 꺼지기 시작할 때 호출")]
        public UnityEvent OnTurnOffStart = new UnityEvent();
        [Header("자동으로 꺼지는 것이 끝났을 때 호출")]
        public UnityEvent OnTurnOffEnd = new UnityEvent();

        [Header("읽기 전용: 현재 설정된 Intensities 값을 게임을 시작하면 자동으로 불러옵니다")]
        [ReadOnly][SerializeField] private float[] _lightsIntensities;

        /// <summary>
        /// Handles of started fades, kept so StartRoutine can stop them. A new run sets only the
        /// handle passed by ref.
        /// </summary>
        private IEnumerator _turnOnCoroutine;
        private IEnumerator _turnOffCoroutine;

        [ContextMenu("Find Progressive Objects")]
        private void FindProgressiveObjects() => _light2Ds = GetComponentsInChildren<Light2D>();

        /// <summary>
        /// 라이트 끄기 즉시전환
        /// </summary>
        public void TurnOffLightImmediately()
        {
            OnTurnOffStart.Invoke();
            
            // Only intensity changes, and _lightsIntensities is kept, so a later turn-on restores
            // the snapshot values.
            foreach (var light2D in _light2Ds)
            {
                light2D.intensity = 0.0f;
            }
        }

        /// <summary>
        /// 라이트 켜기 즉시전환
        /// </summary>
        public void TurnOnLightImmediately()
        {
            // When the snapshot is null or its length does not match the lights, neither the
            // lights nor OnTurnOnEnd are touched.
            if(_lightsIntensities != null && _lightsIntensities.Length == _light2Ds.Length)
            {
                for (int i = 0; i < _light2Ds.Length; ++i)
                {
                    _light2Ds[i].intensity = _lightsIntensities[i];
                }

                OnTurnOnEnd.Invoke();
            }
        }

        /// <summary>
        /// 에디터 씬에서 수동으로 intensity 값을 강제로 설정한 값을 클래스의 개체 레퍼런스에 저장시켜줍니다
        /// </summary>
        private void SetIntensities()
        {
            // Snapshot of the intensities as set in the scene. These become the "on" targets for
            // every fade.
            _lightsIntensities = new float[_light2Ds.Length];

            for (int i = 0; i < _lightsIntensities.Length; ++i)
            {
                _lightsIntensities[i] = _light2Ds[i].intensity;
            }
        }

        /// <summary>
        /// 점진적으로 라이트를 켭니다
        /// </summary>
        [ContextMenu("Turn On")]
        public void TurnOn() => StartRoutine(true, OnTurnOnStart, OnTurnOnEnd, ref _turnOnCoroutine, StartProgressCoroutine);

        /// <summary>
        /// 점진적으로 라이트를 끕니다
        /// </summary>
        [ContextMenu("Turn Off")]
        public void TurnOff() => StartRoutine(false, OnTurnOffStart, OnTurnOffEnd, ref _turnOffCoroutine, StartProgressCoroutine);

        private void StartRoutine(bool turnOn, UnityEvent startEvent, UnityEvent endEvent, ref IEnumerator ienumerator,
            System.Func<bool, UnityEvent, UnityEvent, IEnumerator> Callback)
        {
            // Stops any running fade in either direction before starting the new one.
            if(_turnOnCoroutine != null)
            {
                StopCoroutine(_turnOnCoroutine);
                _turnOnCoroutine = null;
            }
            if(_turnOffCoroutine != null)
            {
                StopCoroutine(_turnOffCoroutine);
                _turnOffCoroutine = null;
            }

            // The callback builds the enumerator, and the ref parameter writes it back into
            // _turnOnCoroutine or _turnOffCoroutine so the next call can stop it.
            ienumerator = Callback(turnOn, startEvent, endEvent);
            StartCoroutine(ienumerator);
        }

        private void Lerp(float ratio, bool turnOn)
        {
            if (_lightsIntensities != null && _lightsIntensities.Length == _light2Ds.Length)
            {
                for (int i = 0; i < _light2Ds.Length; ++i)
                {
                    // A turn-on goes from 0 to the stored value and a turn-off goes the other way.
                    // A stored 2.0 at ratio 0.25 gives 0.5 going up and 1.5 going down.
                    float start = turnOn ? 0.0f : _lightsIntensities[i];
                    float end = turnOn ? _lightsIntensities[i] : 0.0f;

                    _light2Ds[i].intensity = Mathf.Lerp(start, end, ratio);
                }
            }
        }

        private IEnumerator StartProgressCoroutine(bool turnOn, UnityEvent startEvent, UnityEvent endEvent)
        {
            startEvent.Invoke();

            float time = turnOn ? _turnOnTime : _turnOffTime;
            float elapsedTime = 0.0f;

            // The loop ends once elapsed time reaches the duration; the exact target is then set
            // after the loop. A zero duration skips the loop entirely.
            while(elapsedTime < time)
            {
                float ratio = elapsedTime / time;
                Lerp(ratio, turnOn);

                // The ratio for a frame is taken before this increment, so the first frame shows
                // ratio 0. With a 3 s duration and 1/60 s frames, the ratio rises about 0.0056 per
                // step.
                elapsedTime += UnityEngine.Time.deltaTime;  
                yield return new WaitForEndOfFrame();
            }

            Lerp(1.0f, turnOn);
            endEvent.Invoke();
        }

        private void Awake()
        {
            // Must run before any fade or immediate turn-on. Until it does, the snapshot is null
            // and those calls do nothing to the lights.
            SetIntensities();
        }
    }

}
