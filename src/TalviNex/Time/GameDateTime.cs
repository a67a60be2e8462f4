/*
 * Serializable point on the Gregorian calendar stored as whole milliseconds since DateTime's
 * origin, 0001-01-01 00:00. Calendar fields are read by rebuilding a DateTime, while arithmetic,
 * comparison, equality and hashing work on the millisecond count alone, paired with GameTime for
 * spans and times of day. TryParse reads both string forms ToString and ToStringWithPadding write.
 */
using System;
using UnityEngine;

namespace TalviNex.Time
{
    /// <summary>
    /// A point on the game calendar (the Gregorian one), counted in game milliseconds from
    /// 0001-01-01 00:00. The default value is that origin, year 1.
    /// </summary>
    [Serializable]
    public struct GameDateTime : IComparable<GameDateTime>, IEquatable<GameDateTime>
    {
        /// <summary>
        /// DateTime's 100-nanosecond ticks divided by TimeSpan.TicksPerMillisecond (10,000);
        /// sub-millisecond precision is dropped.
        /// </summary>
        [SerializeField] private long _tick;

        public GameDateTime(long tick)
        {
            _tick = tick;
        }

        public GameDateTime(int year, int month, int day, int hour = 0, int minute = 0, int second = 0)
        {
            // DateTime's constructor throws ArgumentOutOfRangeException for values such as month
            // 13, which TryParse relies on.
            _tick = new DateTime(year, month, day, hour, minute, second).Ticks / TimeSpan.TicksPerMillisecond;
        }

        /// <summary>
        /// Rebuilt on every access, so reading Year, Month and Day each builds a new DateTime.
        /// </summary>
        private DateTime AsDateTime => new DateTime(_tick * TimeSpan.TicksPerMillisecond);

        public long Tick => _tick;
        public int Year => AsDateTime.Year;
        public int Month => AsDateTime.Month;
        public int Day => AsDateTime.Day;
        public int Hour => AsDateTime.Hour;
        public int Minute => AsDateTime.Minute;
        public int Second => AsDateTime.Second;

        /// <summary>
        /// The remainder after whole days is the time of day; subtracting it below gives midnight
        /// of the same day.
        /// </summary>
        public GameTime TimeOfDay => new GameTime(_tick % GameTime.MillisecondsPerDay);
        public GameDateTime Date => new GameDateTime(_tick - _tick % GameTime.MillisecondsPerDay);

        public DayOfWeek GetDayOfWeek() => AsDateTime.DayOfWeek;

        /// <summary>
        /// The cast truncates: 1.5 days is 129,600,000 ms, and fractions of a millisecond are
        /// dropped.
        /// </summary>
        public GameDateTime AddDays(double days) => new GameDateTime(_tick + (long)(days * GameTime.MillisecondsPerDay));

        public static GameDateTime operator +(GameDateTime a, GameTime b) => new GameDateTime(a._tick + b.TotalMilliSeconds);
        public static GameDateTime operator -(GameDateTime a, GameTime b) => new GameDateTime(a._tick - b.TotalMilliSeconds);
        public static GameTime operator -(GameDateTime a, GameDateTime b) => new GameTime(a._tick - b._tick);
        public static bool operator ==(GameDateTime a, GameDateTime b) => a._tick == b._tick;
        public static bool operator !=(GameDateTime a, GameDateTime b) => a._tick != b._tick;
        public static bool operator <(GameDateTime a, GameDateTime b) => a._tick < b._tick;
        public static bool operator >(GameDateTime a, GameDateTime b) => a._tick > b._tick;
        public static bool operator <=(GameDateTime a, GameDateTime b) => a._tick <= b._tick;
        public static bool operator >=(GameDateTime a, GameDateTime b) => a._tick >= b._tick;

        public int CompareTo(GameDateTime other) => _tick.CompareTo(other._tick);
        public bool Equals(GameDateTime other) => _tick == other._tick;
        public override bool Equals(object obj) => obj is GameDateTime other && Equals(other);
        public override int GetHashCode() => _tick.GetHashCode();

        /// <summary>
        /// Unpadded date parts, two-digit time parts, with no milliseconds, so milliseconds are
        /// lost on a round trip through TryParse.
        /// </summary>
        public override string ToString() => $"{Year}/{Month}/{Day} {Hour:D2}:{Minute:D2}:{Second:D2}";

        /// <summary>
        /// Pads the year to four digits and month and day to two.
        /// </summary>
        public string ToStringWithPadding() => $"{Year:D4}/{Month:D2}/{Day:D2} {Hour:D2}:{Minute:D2}:{Second:D2}";

        /// <summary>
        /// Reads what ToString and ToStringWithPadding write: "year/month/day hour:minute[:second]".
        /// </summary>
        public static bool TryParse(string text, out GameDateTime result)
        {
            result = default;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            // Separators can be mixed and repeated, since empty entries are dropped.
            var parts = text.Trim().Split(new[] { '/', ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
            // Three numbers give a date at midnight; four to six fill hour, minute and second in
            // order, and the rest stay 0.
            if (parts.Length < 3 || parts.Length > 6)
            {
                return false;
            }

            var values = new int[6];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], out values[i]))
                {
                    return false;
                }
            }

            try
            {
                result = new GameDateTime(values[0], values[1], values[2], values[3], values[4], values[5]);
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }
    }
}
