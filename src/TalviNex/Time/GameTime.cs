/*
 * Serializable span of game time in whole milliseconds, also used as a time of day. The constants
 * convert between units; the Total properties give fractional totals while Days through
 * Milliseconds split the value into calendar-style components. IsBetween and GetAbsoluteDifference
 * treat values as clock times that wrap at midnight, and the operators and comparisons act only on
 * the millisecond count.
 */
using System;
using UnityEngine;

namespace TalviNex.Time
{
    /// <summary>
    /// A span of game time, or a time of day, counted in game milliseconds.
    /// </summary>
    [Serializable]
    public struct GameTime : IComparable<GameTime>, IEquatable<GameTime>
    {
        public const long MillisecondsPerSecond = 1000;
        /// <summary>
        /// Each constant builds on the previous one: a day is 24 × 60 × 60 × 1000 = 86,400,000 ms.
        /// </summary>
        public const long MillisecondsPerMinute = 60 * MillisecondsPerSecond;
        public const long MillisecondsPerHour = 60 * MillisecondsPerMinute;
        public const long MillisecondsPerDay = 24 * MillisecondsPerHour;

        [SerializeField] private long _totalMilliSeconds;

        public static GameTime Zero => new GameTime(0L);

        public GameTime(long totalMilliSeconds)
        {
            _totalMilliSeconds = totalMilliSeconds;
        }

        public GameTime(int hour, int minute, int second = 0)
        {
            // Multiplying by the long constants widens to long before adding, so large hour counts
            // do not overflow int.
            _totalMilliSeconds = hour * MillisecondsPerHour + minute * MillisecondsPerMinute + second * MillisecondsPerSecond;
        }

        /// <summary>
        /// The cast truncates toward zero: 1.25 hours is 4,500,000 ms.
        /// </summary>
        public static GameTime FromHours(double hours) => new GameTime((long)(hours * MillisecondsPerHour));
        public static GameTime FromMilliseconds(long milliseconds) => new GameTime(milliseconds);

        public long TotalMilliSeconds => _totalMilliSeconds;
        public double TotalSeconds => (double)_totalMilliSeconds / MillisecondsPerSecond;
        public double TotalMinutes => (double)_totalMilliSeconds / MillisecondsPerMinute;
        public double TotalHours => (double)_totalMilliSeconds / MillisecondsPerHour;
        public double TotalDays => (double)_totalMilliSeconds / MillisecondsPerDay;

        /// <summary>
        /// Days is the whole days; the others wrap, so 26 h 30 min gives Days 1, Hours 2, Minutes
        /// 30.
        /// </summary>
        public int Days => (int)(_totalMilliSeconds / MillisecondsPerDay);
        /// <summary>
        /// For negative spans C#'s remainder keeps the sign of the dividend, so these components
        /// come out zero or negative.
        /// </summary>
        public int Hours => (int)(_totalMilliSeconds / MillisecondsPerHour % 24);
        public int Minutes => (int)(_totalMilliSeconds / MillisecondsPerMinute % 60);
        public int Seconds => (int)(_totalMilliSeconds / MillisecondsPerSecond % 60);
        public int Milliseconds => (int)(_totalMilliSeconds % MillisecondsPerSecond);

        public static GameTime operator +(GameTime a, GameTime b) => new GameTime(a._totalMilliSeconds + b._totalMilliSeconds);
        public static GameTime operator -(GameTime a, GameTime b) => new GameTime(a._totalMilliSeconds - b._totalMilliSeconds);
        public static GameTime operator -(GameTime a) => new GameTime(-a._totalMilliSeconds);
        public static bool operator ==(GameTime a, GameTime b) => a._totalMilliSeconds == b._totalMilliSeconds;
        public static bool operator !=(GameTime a, GameTime b) => a._totalMilliSeconds != b._totalMilliSeconds;
        public static bool operator <(GameTime a, GameTime b) => a._totalMilliSeconds < b._totalMilliSeconds;
        public static bool operator >(GameTime a, GameTime b) => a._totalMilliSeconds > b._totalMilliSeconds;
        public static bool operator <=(GameTime a, GameTime b) => a._totalMilliSeconds <= b._totalMilliSeconds;
        public static bool operator >=(GameTime a, GameTime b) => a._totalMilliSeconds >= b._totalMilliSeconds;

        /// <summary>
        /// Half-open [start, end); a window whose end is before its start runs past midnight.
        /// </summary>
        public bool IsBetween(GameTime start, GameTime end)
        {
            // Example: 22:00 to 02:00 includes 23:00 and 01:59 but not 02:00 or 12:00. Equal start
            // and end take the first branch and include nothing.
            return start <= end ? start <= this && this < end : this >= start || this < end;
        }

        /// <summary>
        /// Changes this value in place, unlike the operators, which return new values.
        /// </summary>
        public void AddSeconds(long seconds) => _totalMilliSeconds += seconds * MillisecondsPerSecond;

        /// <summary>
        /// The time since <paramref name="other"/>, counted forward around the clock (01:00 is two hours after 23:00,
        /// 12:00 six hours after 06:00 and 20:00 fourteen).
        /// </summary>
        public GameTime GetAbsoluteDifference(GameTime other)
        {
            // Example: 01:00 after 23:00 gives 1 h - 23 h = -22 h, which the remainder keeps
            // negative, so a day is added to make 2 h.
            var d = (_totalMilliSeconds - other._totalMilliSeconds) % MillisecondsPerDay;
            // The result is always within 0 up to one day, even for inputs longer than a day.
            return new GameTime(d < 0 ? d + MillisecondsPerDay : d);
        }

        public int CompareTo(GameTime other) => _totalMilliSeconds.CompareTo(other._totalMilliSeconds);
        public bool Equals(GameTime other) => _totalMilliSeconds == other._totalMilliSeconds;
        public override bool Equals(object obj) => obj is GameTime other && Equals(other);
        public override int GetHashCode() => _totalMilliSeconds.GetHashCode();

        public override string ToString()
        {
            var sign = _totalMilliSeconds < 0 ? "-" : string.Empty;
            // Formats the magnitude and prefixes the sign: -90 minutes prints "-01:30:00".
            var t = _totalMilliSeconds < 0 ? -this : this;
            // Hours are not wrapped at 24, so 26 h 30 min prints "26:30:00".
            var hours = t._totalMilliSeconds / MillisecondsPerHour;
            return $"{sign}{hours:D2}:{t.Minutes:D2}:{t.Seconds:D2}";
        }
    }
}
