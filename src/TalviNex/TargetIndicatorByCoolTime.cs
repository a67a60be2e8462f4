/*
 * Switches a target marker between a touch point and a cooldown countdown for the parent drawable.
 * On enable it finds the drawable and a cooldown controller, picks the unique or normal touch
 * point by rarity, and asks the controller whether the drawable can be drawn now. If it cannot,
 * the countdown is shown and a coroutine rewrites the remaining hours and minutes with a blinking
 * colon. Each time-manager change refreshes the remaining time, and once the controller reports no
 * cooldown the touch point is shown again.
 */
using TMPro;
using TalviNex.Creature;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    public class TargetIndicatorByCoolTime : MonoBehaviour
    {
        // Constants
        // ------------------------------------------------------
        private const string FLICK_TEXT_COLOR = "#00000000";
        
        // Private Fields
        // ------------------------------------------------------
        private IDrawable _drawable;
        
        private QuillCoolTimeController _coolTimeController;

        [SerializeField] private GameObject _targetPointUI;
        [SerializeField] private GameObject _uniqueTargetPointUI;
        [SerializeField] private GameObject _coolTimePointUI;
        [SerializeField] private AnimationClip _coolTimePointClip;
        [SerializeField] private TMP_Text _coolTimeText;
        
        private bool _isUnique;
        
        /// <summary>
        /// Delay between blinks; the default of 0.5 s is replaced by the clip's length when a clip
        /// is set, so a 1 s clip gives one blink per second.
        /// </summary>
        private float _pointAnimationLength = 0.5f;

        private string _flickText;
        
        private GameTime _remainTime;
        
        private void OnEnable()
        {
            TimeManager.OnTimeChanged += CheckCoolTimeValue;

            if (_coolTimePointClip != default)
            {
                _pointAnimationLength = _coolTimePointClip.length;
            }
            
            if(_drawable == null)
            {
                // Found once and then cached, because the field is not serialized and is only set
                // here.
                _drawable = GetComponentInParent<Drawable>();
            }

            if (_coolTimeController == default)
            {
                _coolTimeController = FindObjectOfType<QuillCoolTimeController>();
            }

            // True only when the drawable is a Drawable whose EntityKindIdentifier is non-null
            // with Unique rarity; any other case, including a null drawable, gives false.
            this._isUnique = _drawable is Drawable { EntityKindIdentifier: { RarityType: EntityRarityType.Unique } };

            if (_isUnique)
            {
                // Places the unique marker 3 units below the normal marker, so a local position of
                // (0,1,0) becomes (0,-2,0).
                var uniqueUIPos = _targetPointUI.transform.localPosition;
                
                // 터치 가이드 위치 조정
                _uniqueTargetPointUI.transform.localPosition = uniqueUIPos + new Vector3(0 , -3, 0);
            }

            // A false result means the drawable is still cooling down, so the countdown is shown
            // instead of a touch point.
            if (!_coolTimeController.CheckCreatureDrawable(_drawable.ID, out _, _isUnique))
            {
                ShowCoolTimeUI();
                return;
            } 
            
            ShowTargetPointUI();
        }

        private void OnDisable()
        {
            TimeManager.OnTimeChanged -= CheckCoolTimeValue;
        }

        private void ShowTargetPointUI()
        {
            // Exactly one of the two markers becomes active, chosen by rarity.
            _targetPointUI.SetActive(!_isUnique);
            _uniqueTargetPointUI.SetActive(_isUnique);

            if (_coolTimePointUI.activeSelf)
            {
                _coolTimePointUI.SetActive(false);
            }
        }

        private void ShowCoolTimeUI()
        {
            // Stops an earlier blink loop so that repeated calls do not run two loops; stopping by
            // name matches the string form of StartCoroutine used below.
            StopCoroutine(nameof(FlickText));
            
            _targetPointUI.SetActive(false);
            _uniqueTargetPointUI.SetActive(false);
            _coolTimePointUI.SetActive(true);

            // Loads the remaining time before the first blink; if the cooldown has already ended,
            // this switches back to the touch point.
            CheckCoolTimeValue();
            
            StartCoroutine(nameof(FlickText), _pointAnimationLength);
        }

        private void CheckCoolTimeValue()
        {
            // A null result means no cooldown remains for this ID.
            var coolTime = _coolTimeController.GetRemainCoolTimeValueByCoolTimeInfo(_drawable.ID);

            if (coolTime != null)
            {
                _remainTime = coolTime.Value;
                return;
            }
            
            ShowTargetPointUI();
        }

        private System.Collections.IEnumerator FlickText(float duration)
        {
            // Alternates between a visible colon and a colon wrapped in transparent colour tags;
            // the first pass shows it visible because the field starts null.
            if (_flickText == ":")
            {
                _flickText = "<color=" + FLICK_TEXT_COLOR + ">:" + "</" + "color>";
            }
            else
            {
                _flickText = ":";
            }

            // Two-digit hours and minutes, so 1 h 5 min is shown as 01:05.
            _coolTimeText.text = string.Format(format: $"{_remainTime.Hours:D2}" + _flickText + $"{_remainTime.Minutes:D2}");
            yield return new WaitForSeconds(duration);

            // Yielding the nested iterator runs the next blink inside this one, so the loop
            // continues until the coroutine is stopped.
            yield return FlickText(duration);
        }
    }
}
