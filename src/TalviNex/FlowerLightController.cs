/*
 * Drives a flower's light sprites and animator from the game clock. On enable it rerolls, at most
 * once per elapsed game day, a random bloom time between the start and end times. It then
 * re-evaluates the bloom state on every time change: an animated fade when the clock hits the
 * bloom time exactly, or an instant open or close otherwise. A save component restores state
 * through Initialize. StartBloomRandomly and StopBloomRandomly add a separate, repeating random
 * chance to bloom once the start time has passed.
 */
using NaughtyAttributes;
using System.Collections;
using TalviNex.Utility.Attribute;
using TalviNex.Time;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TalviNex
{
    public class FlowerLightController : MonoBehaviour
    {
        [Header("Bloom 설정")]
        [SerializeField] private GameTime _startTime = new GameTime(18, 00, 0);
        [SerializeField] private GameTime _endTime = new GameTime(20, 00, 0);
        /// <summary>
        /// Step added to the candidate bloom time between rolls in SetBloomTimeByPercentage.
        /// </summary>
        [SerializeField] private GameTime _checkTime = new GameTime(0, 30, 0);
        /// <summary>
        /// Chance used only for the first candidate, the start time itself; later candidates use
        /// _bloomPercentage.
        /// </summary>
        [SerializeField] private float _firstBloomPercentage = 0.3f;
        [SerializeField] private float _bloomPercentage = 0.3f;
        /// <summary>
        /// Upper bound, in seconds, of the random delay before the Blooming animation;
        /// _minWaitingValue is the lower bound.
        /// </summary>
        [SerializeField] private float _maxWaitingValue = 2f;
        /// <summary>
        /// Seconds the alpha fade lasts, used as the divisor of elapsed time in StartBloom.
        /// </summary>
        [SerializeField] private float _bloomSpeed = 0.5f;
        [Header("Player 접근 설정")]
        [SerializeField] private float _playerAccessBloomPercentage = .5f;
        [SerializeField] private float _playerAccessBloomCheckTime = 3f;
        [SerializeField][TalviNex.Utility.Attribute.ReadOnly] private bool _isBloomed;
        [SerializeField] private GameTime _bloomTime;
        [SerializeField] private Animator _animator;
        [SerializeField] private float _minWaitingValue;

        [Header("관리할 Light 정보")]
        [SerializeField] private FlowerLightSetting[] _flowerLightSettings;
        /// <summary>
        /// Game date of the last bloom-time reroll, compared with the current date to detect a new
        /// day.
        /// </summary>
        private GameDateTime _previousGameDateTime;
        private Coroutine _bloomRandomlyCoroutine;

        public bool IsBloomed => _isBloomed;
        public GameTime BloomTime => _bloomTime;
        public GameDateTime PreviousGameDateTime => _previousGameDateTime;

        /// <summary>
        /// SaveDataLoad후 상태를 초기화
        /// </summary>
        public void Initialize(bool isBloomed, GameTime bloomTime, GameDateTime previousGameDateTime)
        {
            _isBloomed = isBloomed;
            _bloomTime = bloomTime;
            _previousGameDateTime = previousGameDateTime;
            // Visuals are snapped only once the clock is past the start time; earlier than that,
            // only the restored fields are kept and SetBloomState settles the look later.
            if (TimeManager.CurrentTime.TimeOfDay > _startTime)
            {
                SetBloomLightImmediately(isBloomed);
            }
        }
        
        private void OnEnable()
        {
            // SetBloomTimeByPercentage never yields before finishing, so StartCoroutine runs it to
            // completion here and the new day's bloom time is already set when SetBloomState runs.
            SetBloomTime();
            SetBloomState();
            TimeManager.OnTimeChanged += SetBloomState;
        }

        private void OnDisable()
        {
            TimeManager.OnTimeChanged -= SetBloomState;
        }

        private void SetBloomTime()
        {
            var currentTime = TimeManager.CurrentTime;
            
            //Check elapsed days
            if (Time.Utility.GetElapsedDay(_previousGameDateTime, currentTime) > 0)
            {
                // Storing the current date means a second enable on the same day keeps the bloom
                // time already chosen.
                _previousGameDateTime = currentTime;
                StartCoroutine(SetBloomTimeByPercentage());
            }
        }
        
        /// <summary>
        /// With a start time of 18:00 and a bloom time of 18:30, an unbloomed flower animates open
        /// at exactly 18:30, snaps open at 19:00 or at 01:00 after midnight, closes between 02:00
        /// and 18:00, and stays unchanged between 18:00 and 18:30.
        /// </summary>
        private void SetBloomState()
        {
            var currentTime = TimeManager.CurrentTime;
            //ClockTime이 BloomTime과 같고 아직 Bloom되지 않았다면
            if ((currentTime.TimeOfDay == _bloomTime && !_isBloomed))
            {
                // The flag is set before the coroutine starts, so later ticks at the same minute
                // cannot start a second fade.
                _isBloomed = true;
                StartCoroutine(StartBloom());
                return;
            }
            
            //ClockTime이 BloomTime을 넘어서 버렸다면
            if (currentTime.TimeOfDay > _bloomTime && !_isBloomed)
            {
                SetBloomLightImmediately(true);
            }
            else if (currentTime.TimeOfDay <= new GameTime(2, 0) && !_isBloomed)
            {
                SetBloomLightImmediately(true);
            }
            else if(currentTime.TimeOfDay < _startTime && currentTime.TimeOfDay > new GameTime(2, 0))
            {
                // Closing also clears _isBloomed, which lets the next evening's exact-time branch
                // fire again.
                SetBloomLightImmediately(false);
            }
        }

        /// <summary> 즉시 피게 하는 메서드 </summary>
        /// <param name="isBloom">피거나 닫을지를 결정</param>
        private void SetBloomLightImmediately(bool isBloom)
        {
            var motionName = isBloom ? "Idle_Bloom" : "Idle_Closed";
            foreach (var lightSetting in _flowerLightSettings)
            {
                var alphaValue = isBloom ? lightSetting.LightColorAlphaValue : 0;
                lightSetting.SetAlphaValue(alphaValue);
            }
            _animator.Play(motionName);
            _isBloomed = isBloom;
        }

        /// <summary>
        /// With the default values, candidates are 18:00, 18:30, 19:00, 19:30 and 20:00, each
        /// rolled at 30%. If all five rolls fail, about 0.7^5 ≈ 17% of the time, the bloom time
        /// falls back to _endTime.
        /// </summary>
        private IEnumerator SetBloomTimeByPercentage()
        {
            var percentage = _firstBloomPercentage;
            var time = _startTime;
            do
            {
                if (Random.Range(0f, 1f) < percentage)
                {
                    _bloomTime = time;
                    yield break;
                }
                time += _checkTime;
                percentage = _bloomPercentage;
            } while (time <= _endTime);
            _bloomTime = _endTime;
        }

        private IEnumerator StartBloom()
        {
            var waitingTime = Random.Range(_minWaitingValue, _maxWaitingValue);
            yield return new WaitForSeconds(waitingTime);
            _animator.Play("Blooming");
            // Starting from one frame's delta instead of zero makes the very first frame already
            // show a little alpha.
            float time = UnityEngine.Time.deltaTime;
            while (true)
            {
                foreach (var lightSetting in _flowerLightSettings)
                {
                    var alphaVal = Mathf.Lerp(0, lightSetting.LightColorAlphaValue, time / _bloomSpeed);
                    lightSetting.SetAlphaValue(alphaVal);
                }

                // The loop exits only after the frame where the ratio passes 1. Because Mathf.Lerp
                // clamps its t to 1, that last frame writes the full alpha.
                if (time / _bloomSpeed > 1)
                {
                    break;
                }
                time+=UnityEngine.Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// ClockTIme이 어느정도 지난 뒤 FlowerLight가 Bloom이 되지 않았을 때 Bloom할 수 있는 확률을 제공합니다
        /// </summary>
        public void StartBloomRandomly()
        {
            var currentTime = TimeManager.CurrentTime;
            // Does nothing when already bloomed or before the start time.
            if (_isBloomed || currentTime.TimeOfDay < _startTime)  return; 
            _bloomRandomlyCoroutine = StartCoroutine(BloomRandomly());
        }

        public void StopBloomRandomly()
        {
            if (_bloomRandomlyCoroutine == null) return;
            StopCoroutine(_bloomRandomlyCoroutine);
            _bloomRandomlyCoroutine = null;
        }

        /// <summary>
        /// Rolls once every _playerAccessBloomCheckTime seconds. With 0.5 and 3, each roll has an
        /// even chance, so an unlucky run keeps waiting in 3-second steps. On success it runs the
        /// full fade inside this coroutine before ending.
        /// </summary>
        private IEnumerator BloomRandomly()
        {
            while (true)
            {
                var val = Random.Range(0f, 1f);
                if (val < _playerAccessBloomPercentage)
                {
                    _isBloomed = true;
                    yield return StartBloom();
                    break;
                }
                yield return new WaitForSeconds(_playerAccessBloomCheckTime);
            }
        }
        
        [System.Serializable]
        public class FlowerLightSetting
        {
            /// <summary>
            /// When the sprite is assigned in the inspector, its current alpha is captured as the
            /// full-bloom target.
            /// </summary>
            [OnValueChanged(nameof(SetColorAlphaValueByLightSprite))]
            [AllowNesting]
            public SpriteRenderer LightSprite;
            public float LightColorAlphaValue;

            public void SetAlphaValue(float alphaValue)
            {
                // Clamping keeps any requested alpha within zero and the configured full alpha.
                // Color is a struct, so the copy is edited and then assigned back.
                var val = Mathf.Clamp(alphaValue, 0, LightColorAlphaValue);
                var tmpColor = LightSprite.color;
                tmpColor.a = val;
                LightSprite.color = tmpColor;
            }

            private void SetColorAlphaValueByLightSprite()
            {
                LightColorAlphaValue = LightSprite.color.a;
            }
        }
    }
}
