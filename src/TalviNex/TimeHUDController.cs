/*
 * Renders the in-game date and a 12-hour clock from TimeManager.CurrentTime. Show redraws at once
 * and then on every OnTimeChanged event until Hide unsubscribes; Start calls Show.
 */
using UnityEngine;
using TMPro;
using TalviNex.Time;

namespace TalviNex
{
    public class TimeHUDController : HUDBase
    {
        [Tooltip("{0} = 월, {1} = 일, {2} = 요일")]
        [SerializeField] private string _dateFormat = "{0} <mspace=0.65em>{1:00}</mspace> {2}";
        [Tooltip("{0} = 시, {1} = 분, {2} = 오전/오후")]
        [SerializeField] private string _timeFormat = "{0:00}:{1:00} <size=8>{2}</size>";
        [SerializeField] private TextMeshProUGUI _dateText;
        [SerializeField] private TextMeshProUGUI _timeText;

        public override bool IsOpened => true;

        private void Start()
        {
            Show();
        }

        public override void Show()
        {
            base.Show();

            TimeManager.OnTimeChanged += RefreshView;

            RefreshView();
        }

        public override void Hide()
        {
            base.Hide();

            TimeManager.OnTimeChanged -= RefreshView;
        }

        private void RefreshView()
        {
            GameDateTime curTime = TimeManager.CurrentTime;

            // The zero-based month is used as a TextMeshPro sprite index, so month 1 becomes
            // <sprite=0>.
            int curMonthIndex = curTime.Month - 1;
            int curDay = curTime.Day;
            // The day's name is cut to three letters and upper-cased; a value named Monday becomes
            // MON. Any name shorter than three characters would make Substring throw.
            string curDayOfWeek = curTime.GetDayOfWeek().ToString().Substring(0, 3).ToUpper();

            // Converts to 12-hour form: 13 becomes 1, 0 becomes 12, and 1 through 12 stay as they
            // are. The suffix uses Hour >= 12, so 12 is PM and 0 is AM.
            int hour = curTime.Hour > 12 ? curTime.Hour - 12 : 
                curTime.Hour <= 0 ? 12 : curTime.Hour;
            int minute = curTime.Minute;

            _dateText.text = string.Format(_dateFormat, $"<sprite={curMonthIndex}>", curDay, curDayOfWeek);
            _timeText.text = string.Format(_timeFormat, hour, minute, 
                curTime.Hour >= 12 ? "PM" : "AM");
        }
    }
}
