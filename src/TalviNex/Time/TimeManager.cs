using System;
using System.Collections;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Time
{
    /// <summary>
    /// Keeps the game clock. TimeIncreaser advances it with the frame loop; every change of the
    /// clock's minute raises OnTimeChanged. The clock and the real seconds played are saved with
    /// the session.
    /// </summary>
    public static class TimeManager
    {
        private const string GAME_TIME_SAVE_KEY = "System_GameTime";
        private const string TOTAL_REAL_SECONDS_SAVE_KEY = "System_TotalRealSeconds";
        private const string LETTER_TIME_SET_RESOURCE = "LetterTimeSet";

        /// <summary>
        /// The date and time a new game starts at.
        /// </summary>
        public static readonly GameDateTime NewGameInitializedDateTime = new GameDateTime(1000, 1, 1, 8, 0, 0);

        private static GameDateTime _currentTime = NewGameInitializedDateTime;
        private static LetterTimeSet _letterTimeSet;
        private static OrderableOperation _saveOperation;
        private static OrderableOperation _loadOperation;

        /// <summary>
        /// Raised when the clock reaches another minute, whether it ran or was set.
        /// </summary>
        public static event Action OnTimeChanged;

        public static GameDateTime CurrentTime => _currentTime;

        /// <summary>
        /// Real seconds that game time has run for in this save.
        /// </summary>
        public static double TotalRealSeconds { get; internal set; }

        /// <summary>
        /// The day's letter times, loaded from Resources/LetterTimeSet.
        /// </summary>
        public static LetterTimeSet LetterTimeSet => _letterTimeSet ? _letterTimeSet : _letterTimeSet = Resources.Load<LetterTimeSet>(LETTER_TIME_SET_RESOURCE);

        public static LetterTime CurrentLetterTime => LetterTimeSet ? LetterTimeSet[_currentTime.TimeOfDay] : null;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            OnTimeChanged = null;
            _currentTime = NewGameInitializedDateTime;
            TotalRealSeconds = 0;

            if (_saveOperation != null)
            {
                SaveOperationHandler.UnregisterOperationToEvent(_saveOperation, _loadOperation);
            }
            _saveOperation = new OrderableOperation(Save, OrderableOperation.PredefinedOrder.Time, OrderableOperation.Priority.VeryHigh);
            _loadOperation = new OrderableOperation(Load, OrderableOperation.PredefinedOrder.Time, OrderableOperation.Priority.VeryHigh);
            SaveOperationHandler.RegisterOperationToEvent(_saveOperation, _loadOperation);
        }

        public static void SetCurrentTime(GameDateTime time)
        {
            var previous = _currentTime;
            _currentTime = time;
            if (previous.Tick / GameTime.MillisecondsPerMinute != time.Tick / GameTime.MillisecondsPerMinute)
            {
                OnTimeChanged?.Invoke();
            }
        }

        /// <summary>
        /// Today's date at hour:minute.
        /// </summary>
        public static void SetCurrentHourAndMinute(int hour, int minute)
        {
            SetCurrentTime(_currentTime.Date + new GameTime(hour, minute));
        }

        /// <summary>
        /// Moves the clock forward to the next hour:minute, on the next day when today's has
        /// passed (waking up after sleep).
        /// </summary>
        public static void SetTargetTime(int hour, int minute)
        {
            var target = _currentTime.Date + new GameTime(hour, minute);
            if (target <= _currentTime)
            {
                target = target.AddDays(1);
            }
            SetCurrentTime(target);
        }

        internal static void Increase(GameTime time)
        {
            SetCurrentTime(_currentTime + time);
        }

        private static IEnumerator Save()
        {
            SaveFunction.Save(GAME_TIME_SAVE_KEY, _currentTime);
            SaveFunction.Save(TOTAL_REAL_SECONDS_SAVE_KEY, TotalRealSeconds);
            yield break;
        }

        private static IEnumerator Load()
        {
            if (SaveFunction.Load(GAME_TIME_SAVE_KEY, out GameDateTime time))
            {
                SetCurrentTime(time);
            }
            TotalRealSeconds = SaveFunction.Load(TOTAL_REAL_SECONDS_SAVE_KEY, out double seconds) ? seconds : 0d;
            yield break;
        }
    }
}
