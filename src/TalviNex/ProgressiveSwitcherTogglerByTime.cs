/*
 * Switches a ProgressiveSwitcher on and off from the in-game clock. On enable it builds start and
 * end times from the hour and minute fields, which default to 18:00 and 05:00. If no switcher is
 * assigned, it uses one on the same object. It applies the state for the current time once and
 * then again on every TimeManager.OnTimeChanged until disabled. At exactly the start or end time
 * it calls the gradual TurnOn or TurnOff, and at any other time it snaps the state at once.
 */
using TalviNex.Time;
using TalviNex.VisualControl;
using UnityEngine;

namespace TalviNex
{
    public class ProgressiveSwitcherTogglerByTime : MonoBehaviour
    {
        [SerializeField] private ProgressiveSwitcher _progressiveSwitcher;
        [SerializeField] private int _turnOnStartHour = 18;
        [SerializeField] private int _turnOnStartMinute;
        [SerializeField] private int _turnOnEndHour = 5;
        [SerializeField] private int _turnOnEndMinute;

        private GameTime _turnOnStartTime;
        private GameTime _turnOnEndTime;

        private void OnEnable()
        {
            // Rebuilt on each enable, so inspector changes take effect the next time the component
            // is enabled.
            _turnOnStartTime = new GameTime(_turnOnStartHour, _turnOnStartMinute, 0);
            _turnOnEndTime = new GameTime(_turnOnEndHour, _turnOnEndMinute, 0);

            if(_progressiveSwitcher == null)
            {
                ProgressiveSwitcher progressiveSwitcher = gameObject.GetComponent<ProgressiveSwitcher>();
                if(progressiveSwitcher != null)
                {
                    _progressiveSwitcher = progressiveSwitcher;
                }
            }
            // Sets the right state at once, before the first time-change event arrives.
            ToggleLightByCurrentTime();
            // The static event is unsubscribed in OnDisable, so a disabled component is not
            // called.
            TimeManager.OnTimeChanged += ToggleLightByCurrentTime;
        }

        private void OnDisable()
        {
            TimeManager.OnTimeChanged -= ToggleLightByCurrentTime;
        }

        private void ToggleLightByCurrentTime()
        {
            if (!CheckException())
                return;

            GameTime currentTime = TimeManager.CurrentTime.TimeOfDay;
            // These returns keep the immediate branches below from overriding the gradual switch.
            if (_turnOnStartTime == currentTime)
            {
                _progressiveSwitcher.TurnOn();
                return;
            }

            if (_turnOnEndTime == currentTime)
            {
                _progressiveSwitcher.TurnOff();
                return;
            }
            else if(_turnOnStartTime < currentTime || currentTime < _turnOnEndTime)
            {
                _progressiveSwitcher.TurnOnLightImmediately();
            }
            else if(_turnOnEndTime < currentTime && currentTime < _turnOnStartTime)
            {
                _progressiveSwitcher.TurnOffLightImmediately();
            }
        }

        private bool CheckException()
        {
            if(_progressiveSwitcher == null)
            {
                // Passing this as the context lets the log entry select the object, and returning
                // false skips every switcher call.
                Debug.LogError("[Light] " + gameObject.name + " 의 ToggleProgressiveSwitcherByTime 컴포넌트에 ProgressiveSwitcher가 입력되지 않았습니다.", this);
                return false;
            }
            return true;
        }
    }
}
