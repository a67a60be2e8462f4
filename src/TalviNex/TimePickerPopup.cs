/*
 * Shows a modal time picker over a range of minutes and reports the chosen time through a
 * callback. Initialized reads the positional arguments that the Show overloads pass after the
 * prefab and the hideOtherUIs flag. It then wires the move, submit and cancel events of the hour
 * and minute elements and draws the starting value. Both cursors edit one shared total, _minute,
 * which the two text fields split into hours and minutes. Submitting on either element closes the
 * popup and hands that total to the callback; cancelling closes without it.
 */
using TalviNex.Time;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using TMPro;

namespace TalviNex
{
    public class TimePickerPopup : AnimatedPopup
    {
        [SerializeField] private LocalizeStringEvent _contentsText;
        [SerializeField] private SelectableUiElementWithMove _hourElement;
        [SerializeField] private SelectableUiElementWithMove _minuteElement;
        [SerializeField] private TextMeshProUGUI _hourText;
        [SerializeField] private TextMeshProUGUI _minuteText;

        /// <summary>
        /// Fallback prefab for the Show overloads, filled once by LoadDefaultPrefab after the first
        /// scene load.
        /// </summary>
        static TimePickerPopup _defaultPopupPrefab;

        /// <summary>
        /// Inclusive bounds and the current value, all counted in minutes; the hour cursor changes
        /// _minute by 60 and the minute cursor by 10.
        /// </summary>
        int _minMinute;
        int _maxMinute;
        int _minute;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<TimePickerPopup>();
        }

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);

            // A null or empty localized string hides the contents text object instead of assigning
            // it.
            var contentsText = (LocalizedString)args[0];
            if (contentsText != null && !contentsText.IsEmpty)
            {
                _contentsText.gameObject.SetActive(true);
                _contentsText.StringReference = (LocalizedString)args[0];
            }
            else
            {
                _contentsText.gameObject.SetActive(false);
            }


            //정상적으로 다 선택하면 실행되는 콜백
            var callback = args[4] as UnityAction<GameTime>;

            _hourElement.MoveEvent.AddListener(OnHourCursorMove);
            _minuteElement.MoveEvent.AddListener(OnMinuteCursorMove);

            _hourElement.SubmitEvent.AddListener(delegate ()
            {
                CloseWithCallback(() =>
                {
                    // The lambda reads _minute when the popup closes, so the value sent is the
                    // last one shown; it is multiplied out to milliseconds, e.g. 90 minutes gives
                    // 5,400,000.
                    callback?.Invoke(new GameTime(_minute * 60 * 1000));
                });
            });
            _minuteElement.SubmitEvent.AddListener(delegate ()
            {
                CloseWithCallback(() =>
                {
                    callback?.Invoke(new GameTime(_minute * 60 * 1000));
                });
            });
            // Cancel closes with no callback, so the caller receives no value when the picker is
            // dismissed.
            _hourElement.CancelEvent.AddListener(delegate ()
            {
                CloseWithCallback(null);
            });
            _minuteElement.CancelEvent.AddListener(delegate ()
            {
                CloseWithCallback(null);
            });

            //최대 최소
            _minMinute = (int)args[1];
            _maxMinute = (int)args[2];
            // The starting value is not clamped here; it is only pulled back into range after the
            // first cursor move that finds it outside the bounds.
            _minute = (int)args[3];
            

            UpdateTimeText(_minute);
        }

        void OnHourCursorMove(AxisEventData data)
        {
            MoveDirection dir = data.moveDir;

            switch (dir)
            {
                case MoveDirection.Left:
                case MoveDirection.Right:
                    return;
                default:
                    // Any vertical direction other than Up counts as a step down.
                    _minute += dir == MoveDirection.Up ? 60 : -60;
                    break;
            }

            // Leaving the range jumps to the opposite bound rather than keeping the remainder:
            // with bounds 0 and 1439, 1400 plus 60 is 1460, which becomes 0, and 30 minus 60
            // becomes 1439.
            if (_minute > _maxMinute)
            {
                _minute = _minMinute;
            }
            else if (_minute < _minMinute)
            {
                _minute = _maxMinute;
            }

            UpdateTimeText(_minute);
        }

        void OnMinuteCursorMove(AxisEventData data)
        {
            MoveDirection dir = data.moveDir;

            switch (dir)
            {
                case MoveDirection.Left:
                case MoveDirection.Right:
                    return;
                default:
                    // Same wrapping as the hour cursor but in steps of 10: with bounds 60 and 600,
                    // 65 minus 10 is 55, which jumps to 600.
                    _minute += dir == MoveDirection.Up ? 10 : -10;
                    break;
            }

            if (_minute > _maxMinute)
            {
                _minute = _minMinute;
            }
            else if (_minute < _minMinute)
            {
                _minute = _maxMinute;
            }

            UpdateTimeText(_minute);
        }

        void UpdateTimeText(int minute)
        {
            // 135 minutes shows as 2 and 15; neither part is zero-padded, so 5 minutes past the
            // hour shows as 5.
            _hourText.text = (minute / 60).ToString();
            _minuteText.text = (minute % 60).ToString();
        }

        public static void Show(
            TimePickerPopup popupPrefab,
            bool hideOtherUIs,
            LocalizedString contentsText,
            int minMinute, int maxMinute, int defaultMinute,
            UnityAction<GameTime> callback
        )
        {
            // Falls back to the default prefab when popupPrefab is null; the values after
            // hideOtherUIs line up with args[0] to args[4] in Initialized.
            PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, contentsText, minMinute, maxMinute, defaultMinute, callback);
        }

        public static void Show(
            bool hideOtherUIs,
            LocalizedString contentsText,
            int minMinute, int maxMinute, int defaultMinute,
            UnityAction<GameTime> callback
        )
        {
            PopupFactory.Show(_defaultPopupPrefab, hideOtherUIs, contentsText, minMinute, maxMinute, defaultMinute, callback);
        }
    }
}
